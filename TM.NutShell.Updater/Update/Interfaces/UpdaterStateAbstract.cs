using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using MILATIA.Net;
using MILATIA.Updater.V2.Access;
using MILATIA.Updater.V2.Access.DataTypes;
using TM.NutShell.Updater.Update.Data;

namespace TM.NutShell.Updater.Update.Interfaces
{
    /// <summary>
    /// Base of the update steps. What the application is, its ids on the update server and its proxy,
    /// are set once for all steps (the static properties); the steps ask the updater through the
    /// access API for the versions and hand it the update.
    /// </summary>
    public abstract class UpdaterStateAbstract : IUpdaterState, IDisposable
    {
        private const string UpdateResultValueName = "HasUpdateError";

        private static ClientConfig clientConfig;

        /// <summary>
        /// The application's id on the update server.
        /// </summary>
        public static string ApplicationId { get; set; }

        /// <summary>
        /// The application's own id for the updater.
        /// </summary>
        public static string UpdaterId { get; set; }

        public static short LanguageId { get; set; } = 1;

        public static MILATIAWebProxy Proxy { get; set; }

        /// <summary>
        /// The versions the last check found.
        /// </summary>
        public static VersionInfo NextShellVersions { get; } = new VersionInfo();

        public ClientInfo Client { get; protected set; }

        public ClientConnectionInfo Connection { get; protected set; }

        public abstract IUpdaterState GetNext(bool handled);

        public virtual bool HandleStateActions()
        {
            return true;
        }

        public virtual bool HandleStateActions(object logger)
        {
            return HandleStateActions();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// The running application: started again from its program with the arguments, from its folder.
        /// </summary>
        protected ClientInfo CreateClientInformation(string commandLineArgs, bool closeApplication)
        {
            var program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            return new ClientInfo
            {
                ApplicationId = ApplicationId,
                InternalApplicationId = UpdaterId,
                InstallPath = AppDomain.CurrentDomain.BaseDirectory,
                RestartExe = program,
                RestartCommands = commandLineArgs,
                LanguageId = LanguageId,
                CloseApplication = closeApplication,
                ShowUI = true
            };
        }

        protected ClientConnectionInfo CreateClientConnectionInfo()
        {
            return new ClientConnectionInfo { Proxy = Proxy ?? new MILATIAWebProxy(), KeepAlive = true, Expect100Continue = false };
        }

        /// <summary>
        /// Asks the update server which version is current; <see cref="NextShellVersions"/> holds the answer.
        /// Without an installed updater nothing can be updated: the running version is the newest.
        /// </summary>
        public void GetConfigsAndVersionInfos()
        {
            using (var accessController = new AccessController())
            {
                if (!accessController.IsUpdaterInstalled)
                {
                    NextShellVersions.CurrentVersion = NextShellVersions.NewVersion = Client.CurrentVersion;
                    return;
                }

                var config = accessController.GenerateConfig(Client.ApplicationId, Client.CurrentVersion, Client.InstallPath,
                    Client.RestartExe, Client.RestartCommands, Client.LanguageId, new List<ClientConfig>(), Client.InternalApplicationId, Client.ShowUI);
                config = accessController.SetConnectionSettings(config, Connection.Proxy, Connection.KeepAlive, Connection.Expect100Continue);
                config.UpdateResultRegistryPath = Registry.CurrentUser.Name + @"\Software\MILATIA GmbH\" + Client.ApplicationId;

                var versions = accessController.CheckVersionAsync(config).GetAwaiter().GetResult();
                NextShellVersions.CurrentVersion = versions.CurrentVersion;
                NextShellVersions.NewVersion = versions.NewVersion;
                clientConfig = config;
            }
        }

        /// <summary>
        /// Hands the update to the updater and waits for it: true when it updated, false when it
        /// reported an error, null when it could not run.
        /// </summary>
        protected bool? UpdateNextShell()
        {
            try
            {
                using (var accessController = new AccessController())
                {
                    if (Client.CloseApplication)
                    {
                        accessController.SetShutdownApplication(clientConfig, Process.GetCurrentProcess().MainModule.FileName);
                    }

                    accessController.Update(clientConfig);
                }

                var hasError = Registry.GetValue(clientConfig.UpdateResultRegistryPath, UpdateResultValueName, null);
                return !string.Equals(Convert.ToString(hasError), bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
