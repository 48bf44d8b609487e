using MILATIA.Serialization;
using MILATIA.Updater.V2.Access.Constants;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Access.Exceptions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace MILATIA.Updater.V2.Access.Logic
{
    /// <summary>
    /// Writes configs under the roaming profile and starts the updater exe. It holds no state
    /// between calls.
    /// </summary>
    public sealed class AccessLogic
    {
        /// <summary>
        /// Return the value of a registry-key that is set in
        /// HKey_Local_Machine/Software/MILATIA GmbH/MILATIA.Updater.V2
        /// </summary>
        /// <param name="registryItem">registry-key-name</param>
        /// <param name="defaultValue">value returned if the key or the value is missing</param>
        /// <returns>value of registry-key</returns>
        public string GetRegistryValue(string registryItem, string defaultValue)
        {
            //get registry-key-value for the server that should be used
            RegistryKey cur_key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MILATIA GmbH\\MILATIA.Updater.V2");

            // A missing key returns the default. GetValue also returns the default when the value
            // is missing.
            if (cur_key == null)
                return defaultValue;
            else
            {
                return cur_key.GetValue(registryItem, defaultValue).ToString(); // Cast the return value of the method to string

            }
        }

        /// <summary>
        /// Saves each child first, into its own folder, and then writes the parent. The parent's
        /// config.xml therefore lists the child folders in ChildClientsPaths.
        /// </summary>
        public void SaveClientConfig(ClientConfig clientConfig, string configFilePath)
        {
            if (clientConfig.ChildClients != null)
            {
                // Rebuilt on every save, so each child is listed once.
                clientConfig.ChildClientsPaths = new List<string>();
                string userConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "MILATIA GmbH", "Updater");

                foreach (ClientConfig childConfig in clientConfig.ChildClients)
                {
                    // Children use the same folder scheme as top-level configs, keyed by
                    // ApplicationID. Two configs with the same ID write the same config.xml, e.g.
                    // App1 goes to %AppData%\MILATIA GmbH\Updater\App1\config.xml.
                    string childConfigPath = Path.Combine(userConfigPath, childConfig.ApplicationID);

                    if (!Directory.Exists(childConfigPath))
                        Directory.CreateDirectory(childConfigPath);

                    clientConfig.ChildClientsPaths.Add(childConfigPath);

                    SaveClientConfig(childConfig, childConfigPath);
                }
            }

            // The file is always named config.xml inside the given folder. The updater receives
            // the folder, not the file.
            XmlSerializer.SerializeToFile(Path.Combine(configFilePath, "config.xml"), clientConfig);
        }

        /// <summary>
        /// Starts the MILATIA.Updater.V2.Client.UI.exe in the passed args as command line arguments
        /// </summary>
        /// <param name="args">Command line arguments</param>
        /// <param name="waitForExit">Wait until the application has finished the process</param>
        public Process StartUpdater(string[] args, bool waitForExit)
        {
            string path = GetRegistryValue("InstallPath", string.Empty);

            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = Path.Combine(path, "MILATIA.Updater.V2.Client.UI.exe");

            // Arguments are joined with a trailing space, e.g. {"1", "\"C:\\A\""} becomes 1 "C:\A"
            // followed by a space. Any quoting must already be in each argument.
            foreach (string arg in args)
                info.Arguments = info.Arguments + arg + " ";

            Process process = new Process();
            process.EnableRaisingEvents = true;
            process.StartInfo = info;
            process.Start();

            // When waiting, the returned process has already exited.
            if (waitForExit)
                process.WaitForExit();

            return process;
        }

        public Process StartUpdater(List<ClientConfig> clientConfigs, EUpdaterStartType updaterStartType)
        {
            List<string> args = new List<string>();
            // The first argument is the numeric start type, e.g. Update becomes 1.
            args.Add(string.Format("{0}", (short)updaterStartType));
            
            string configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "MILATIA GmbH", "Updater");

            if(!Directory.Exists(configFilePath))
                Directory.CreateDirectory(configFilePath);

            foreach (ClientConfig clientConfig in clientConfigs)
            {
                string clientConfigFilePath = Path.Combine(configFilePath,
                    clientConfig.ApplicationID);

                if (!Directory.Exists(clientConfigFilePath))
                    Directory.CreateDirectory(clientConfigFilePath);

                SaveClientConfig(clientConfig, clientConfigFilePath);

                // Each folder is quoted so a path with spaces stays one argument.
                args.Add(string.Format("\"{0}\"", clientConfigFilePath));
            }

            // Always waits for the updater to exit.
            return StartUpdater(args.ToArray(), true);
        }
    }
}
