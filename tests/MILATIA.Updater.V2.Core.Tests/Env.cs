using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using MILATIA.Updater.V2.Common.Logic.Properties;
using Microsoft.Win32;
using StandInServer;
using TestSupport;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MILATIA.Updater.V2.Core.Tests
{
    /// <summary>
    /// One test's surroundings: a temp folder, the stand-in server on a free port of 127.0.0.1, the
    /// updater's registry key (URL pointing at the server; restored afterwards), the web service
    /// settings (https at the server, which speaks plain HTTP only, so the plain one is used) and
    /// %AppData% in the temp folder (XDG_CONFIG_HOME under Mono).
    /// </summary>
    public sealed class Env : IDisposable
    {
        public const string KeyPath = @"SOFTWARE\MILATIA GmbH\MILATIA.Updater.V2";

        public readonly string Root = Path.Combine(Path.GetTempPath(), "updater-core-tests-" + Guid.NewGuid().ToString("N"));
        public readonly Server Server;
        private readonly Dictionary<string, object> savedValues = new Dictionary<string, object>();
        private readonly bool keyExisted;

        // The updater's test assemblies run side by side and share the registry key: one process at
        // a time holds the Envs (a lock file with its process id; a dead owner's lock is taken over).
        private static readonly string LockFile = Path.Combine(Path.GetTempPath(), "milatia-updater-tests.lock");
        private static FileStream machineLock;
        private static int lockCount;

        public Env(string handedOutUrl = null)
        {
            lock (LockFile)
            {
                if (lockCount++ == 0)
                {
                    machineLock = AcquireMachineLock();
                }
            }

            Directory.CreateDirectory(Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "appdata"));
            Server = Program.Start(Shared.FreePort(), Path.Combine(Root, "data"), handedOutUrl);
            Settings.Default["SecureServiceURL"] = Server.BaseUrl.Replace("http:", "https:") + "Service.svc";
            Settings.Default["UnsecureServiceURL"] = Server.BaseUrl + "Service.svc";

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                keyExisted = key != null;
                foreach (string name in key?.GetValueNames() ?? new string[0])
                {
                    savedValues[name] = key.GetValue(name);
                }
            }

            SetRegistry("URL", Server.BaseUrl);
        }

        public string AppData => Path.Combine(Root, "appdata");

        /// <summary>
        /// A folder under the temp folder with files given as path, content, path, content ...
        /// </summary>
        public string Folder(string relativePath, params string[] filesAndContents)
        {
            string folder = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(folder);
            for (int i = 0; i < filesAndContents.Length; i += 2)
            {
                string file = Path.Combine(folder, filesAndContents[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, filesAndContents[i + 1]);
            }

            return folder;
        }

        /// <summary>
        /// A version on the server, with an optional ApplicationVersionConfig.
        /// </summary>
        public string AddVersion(string applicationID, string version, string configXml, params string[] filesAndContents)
        {
            string folder = Folder(Path.Combine("data", "updater", applicationID, version), filesAndContents);
            if (configXml != null)
            {
                File.WriteAllText(folder + ".xml", configXml);
            }

            return folder;
        }

        /// <summary>
        /// The updater's install folder with a client exe that writes its arguments to args.txt,
        /// registered as InstallPath.
        /// </summary>
        public string InstallUpdater()
        {
            string installPath = Folder("updater");
            Script(Path.Combine(installPath, "MILATIA.Updater.V2.Client.UI.exe"), "printf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args.txt\"");
            SetRegistry("InstallPath", installPath);
            return installPath;
        }

        /// <summary>
        /// An executable shell script.
        /// </summary>
        public static string Script(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        /// <summary>
        /// The file's lines once it has count of them (processes started without waiting write it).
        /// </summary>
        public static string[] WaitForLines(string file, int count)
        {
            for (int i = 0; i < 100 && (!File.Exists(file) || File.ReadAllLines(file).Length < count); i++)
            {
                Thread.Sleep(100);
            }

            return File.ReadAllLines(file);
        }

        public void SetRegistry(string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath, false);
            if (keyExisted)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
                {
                    foreach (var value in savedValues)
                    {
                        key.SetValue(value.Key, value.Value);
                    }
                }
            }

            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Directory.Delete(Root, true);
            lock (LockFile)
            {
                if (--lockCount == 0)
                {
                    machineLock.Dispose();
                }
            }
        }

        private static FileStream AcquireMachineLock()
        {
            while (true)
            {
                try
                {
                    FileStream stream = new FileStream(LockFile, FileMode.CreateNew, FileAccess.Write, FileShare.Read, 16, FileOptions.DeleteOnClose);
                    byte[] owner = Encoding.ASCII.GetBytes(Process.GetCurrentProcess().Id.ToString());
                    stream.Write(owner, 0, owner.Length);
                    stream.Flush();
                    return stream;
                }
                catch (IOException)
                {
                    int owner;
                    if (int.TryParse(ReadLockFile(), out owner) && !IsRunning(owner))
                    {
                        File.Delete(LockFile);
                    }

                    Thread.Sleep(100);
                }
            }
        }

        private static string ReadLockFile()
        {
            try
            {
                return File.ReadAllText(LockFile);
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static bool IsRunning(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
