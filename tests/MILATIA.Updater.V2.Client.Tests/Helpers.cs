using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Common.DataType;
using Microsoft.CSharp;
using Microsoft.Win32;

namespace MILATIA.Updater.V2.Client.Tests
{
    internal static class Helpers
    {
        public static ClientConfig Config(string applicationID, string versionNo, string installPath)
        {
            return new ClientConfig { ApplicationID = applicationID, VersionNo = versionNo, InstallPath = installPath, ChildClients = new List<ClientConfig>(), ShutdownApplications = new List<string>() };
        }

        /// <summary>
        /// The configs given on the command line, as the client UI wraps them.
        /// </summary>
        public static ClientConfig Container(params ClientConfig[] children)
        {
            return new ClientConfig { ContainerConfig = true, ChildClients = children.ToList() };
        }

        /// <summary>
        /// The download folders that the client logic made in the temp folder for the tree are gone.
        /// </summary>
        public static void AssertDownloadsRemoved(DataDownloadInformation information)
        {
            Xunit.Assert.False(Directory.Exists(information.DownloadDataFolderPath));
            foreach (DataDownloadInformation child in information.ChildDataDownloadInformations.Values)
            {
                AssertDownloadsRemoved(child);
            }
        }

        /// <summary>
        /// A setup program that appends its arguments (joined by |) to argsFile and ends with
        /// exitCode: a managed exe, which Mono runs as Windows runs a downloaded setup, without an
        /// executable bit.
        /// </summary>
        public static void Setup(string path, string argsFile, int exitCode)
        {
            string source = "class Setup { static int Main(string[] args) { System.IO.File.AppendAllText(@\"" + argsFile + "\", string.Join(\"|\", args) + \"\\n\"); return " + exitCode + "; } }";
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = path }, source);
            if (results.Errors.HasErrors)
            {
                throw new InvalidOperationException(results.Errors[0].ToString());
            }
        }

        /// <summary>
        /// A value in a key under HKLM, removed afterwards with the parent keys that were made for it.
        /// </summary>
        public sealed class RegistryValue : IDisposable
        {
            private readonly string keyPath;
            private readonly string name;
            private readonly string createdKey;

            public RegistryValue(string keyPath, string name, object value)
            {
                this.keyPath = keyPath;
                this.name = name;
                string[] parts = keyPath.Split('\\');
                for (int i = 1; i <= parts.Length && createdKey == null; i++)
                {
                    string path = string.Join("\\", parts.Take(i));
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                    {
                        createdKey = key == null ? path : null;
                    }
                }

                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
                {
                    key.SetValue(name, value);
                }
            }

            public void Dispose()
            {
                if (createdKey != null)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(createdKey);
                    return;
                }

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true))
                {
                    key.DeleteValue(name);
                }
            }
        }
    }
}
