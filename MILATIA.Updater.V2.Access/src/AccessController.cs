#region Usings

using MILATIA.Net;
using MILATIA.Updater.V2.Access.Constants;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Access.DTO;
using MILATIA.Updater.V2.Access.DTO.Base;
using MILATIA.Updater.V2.Access.Exceptions;
using MILATIA.Updater.V2.Access.Logic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;

#endregion

namespace MILATIA.Updater.V2.Access
{
    /// <summary>
    /// Controller for the MILATIAUpdater
    /// </summary>
    public class AccessController : IDisposable
    {

        #region Fields
        /// <summary>
        /// Base address given to the web client when the registry holds no URL, and the value used
        /// when the server reports no updater URL.
        /// </summary>
        private const string DefaultUrl = "https://updates.example";

        private AccessLogic logic;
        private bool isUpdaterInstalled;
        private bool serviceURLAlreadySet;
        /// <summary>
        /// Set by the first failed installation check and rethrown by every later check, so one
        /// failure lasts for the life of this instance.
        /// </summary>
        private Exception updaterException;
        private Process updaterProcess;
        private WebApiClient webApiClient;
        #endregion

        #region Properties

        /// <summary>
        /// Whether the updater is installed correctly
        /// </summary>
        public bool IsUpdaterInstalled
        {
            // Never throws: any failed installation check, including a cached one, reads as false.
            get
            {
                try
                {
                    return CheckUpdaterInstallation();
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Stays null until the first server call completes, then is set to true; the shown code
        /// never sets it to false.
        /// </summary>
        [Obsolete("Will be removed in next release.")]
        public bool? IsSecureConnectionPossible { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Makes no registry or network access. The installation is first checked by the first
        /// public method called.
        /// </summary>
        public AccessController()
        {
            serviceURLAlreadySet = false;
            isUpdaterInstalled = false;

            updaterProcess = new Process();
            updaterProcess.EnableRaisingEvents = true;

            logic = new AccessLogic();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the version informations of the client and all its sub clients
        /// </summary>
        /// <param name="clientConfig">The client to check the versions for</param>
        /// <returns></returns>
        public async Task<ApplicationVersionInformations> CheckVersionAsync(ClientConfig clientConfig)
        {
            // Throws when the updater is not installed, before any network traffic.
            CheckUpdaterInstallation();
            // Only the first config checked decides the proxy and connection settings. Later
            // calls, including those for child configs, reuse the same web client.
            await CheckServiceURL(clientConfig.Proxy, clientConfig.KeepAlive, clientConfig.Expect100Continue);

            ApplicationVersionInformations application = new ApplicationVersionInformations
            {
                ApplicationID = clientConfig.ApplicationID,
                CurrentVersion = clientConfig.VersionNo,
                InternalApplicationID = clientConfig.InternalApplicationID,
                ChildApplications = new List<ApplicationVersionInformations>()
            };

            string newVersion = await GetVersionAsync(clientConfig.ApplicationID);

            // A null or blank server answer counts as no newer version. For example, current 1.2.0
            // with an empty answer reports 1.2.0 as NewVersion.
            if (string.IsNullOrWhiteSpace(newVersion))
                application.NewVersion = clientConfig.VersionNo;
            else
                application.NewVersion = newVersion;

            // A null ChildClients means no children. ChildApplications is still an empty list,
            // never null.
            if (clientConfig.ChildClients != null)
            {
                foreach (ClientConfig childConfig in clientConfig.ChildClients)
                {
                    // Children are checked one at a time and recursively. An exception from any
                    // child aborts the whole tree.
                    application.ChildApplications.Add(await CheckVersionAsync(childConfig));
                }
            }

            return application;
        }

        /// <summary>
        /// Checks the versions for as many clients as need to be checked
        /// </summary>
        /// <param name="clientConfigs"></param>
        /// <returns></returns>
        public async Task<List<ApplicationVersionInformations>> CheckVersionsAsync(
            List<ClientConfig> clientConfigs)
        {
            List<ApplicationVersionInformations> applicationVersions = new List<ApplicationVersionInformations>();

            // Checks run one after another. The first failure discards the results already
            // collected.
            foreach (ClientConfig clientConfig in clientConfigs)
            {
                applicationVersions.Add(await CheckVersionAsync(clientConfig));
            }

            return applicationVersions;
        }

        /// <summary>
        /// Generates a configuration to use for both methods <see cref="AccessController.Update(List{ClientConfig})"/> and
        /// <see cref="AccessController.PrepareAsyncUpdate(ClientConfig)"/>
        /// </summary>
        /// <param name="applicationID">The application id as set in the server</param>
        /// <param name="currentVersion">The current version no of the client</param>
        /// <param name="installPath">The install path to the client</param>
        /// <param name="restartExe">The exe to start after the update is finished</param>
        /// <param name="restartCommands">The commandline arguments for the restart exe after the update has finished</param>
        /// <param name="languageID">The label language id</param>
        /// <param name="childConfigs">The configs of the sub applications to this main config</param>
        /// <param name="internalApplicationID">Name of the application for messagebox window handling. (default: Empty)</param>
        /// <param name="showUI">Show or hide the update UI. (default: true)</param>
        /// <returns></returns>
        public ClientConfig GenerateConfig(string applicationID, string currentVersion, string installPath, string restartExe, string restartCommands, short languageID, List<ClientConfig> childConfigs, string internalApplicationID, bool showUI = true)
        {
            CheckUpdaterInstallation();

            ClientConfig clientConfig = new ClientConfig
            {
                ApplicationID = applicationID,
                ChildClients = new List<ClientConfig>(),
                InstallPath = installPath,
                InternalApplicationID = internalApplicationID,
                LanguageID = languageID,
                RestartCommands = restartCommands,
                RestartExe = restartExe,
                VersionNo = currentVersion,
                ShowUI = showUI
            };

            // Replaces the empty list set above, so ChildClients is null when childConfigs is
            // null.
            clientConfig.ChildClients = childConfigs;

            return clientConfig;
        }

        /// <summary>
        /// Generates a configuration to use for both methods <see cref="AccessController.Update(List{ClientConfig})"/> and
        /// <see cref="AccessController.PrepareAsyncUpdate(ClientConfig)"/>
        /// </summary>
        /// <param name="applicationID">The application id as set in the server</param>
        /// <param name="currentVersion">The current version no of the client</param>
        /// <param name="installPath">The install path to the client</param>
        /// <param name="restartExe">The exe to start after the update is finished</param>
        /// <param name="restartCommands">The commandline arguments for the restart exe after the update has finished</param>
        /// <param name="languageID">The label language id</param>
        /// <param name="childConfigs">The configs of the sub applications to this main config</param>
        /// <returns></returns>
        public ClientConfig GenerateConfig(string applicationID, string currentVersion, string installPath, string restartExe, string restartCommands, short languageID, List<ClientConfig> childConfigs)
        {
            // Passes an empty InternalApplicationID and keeps showUI at its default of true.
            return GenerateConfig(applicationID, currentVersion, installPath, restartExe,
                restartCommands, languageID, childConfigs, string.Empty);
        }

        /// <summary>
        /// Matches processes by exact name and by window title, ignoring case and surrounding
        /// whitespace. The given process matches itself as well.
        /// </summary>
        public async Task<IEnumerable<ShutdownProcess>> GetProcessOpenInstances(Process process)
        {
            IEnumerable<ShutdownProcess> processInstances = Enumerable.Empty<ShutdownProcess>();

            await Task.Run(() =>
            {
                processInstances = Process.GetProcesses()
                .Where(x => x.ProcessName == process.ProcessName &&
                            x.MainWindowTitle.ToLower().Trim() == process.MainWindowTitle.ToLower().Trim())
                .Select(x => new ShutdownProcess(x.ProcessName, x.Id, x.MainWindowTitle));
            });

            return processInstances;
        }


        /// <summary>
        /// **In beta** Starts the MILATIA.Updater.V2.Client.UI.exe in an async update only process. This is done to update a client
        /// after it has been closed
        /// </summary>
        /// <param name="clientConfig"></param>
        [Obsolete("Method is in beta state. Not available at the moment")]
        public void PrepareAsyncUpdate(ClientConfig clientConfig)
        {
            EUpdaterStartType startType = EUpdaterStartType.PrepareAsyncUpdate;

            // Wrapped in a one-item list because the updater receives one config folder per entry.
            List<ClientConfig> clientConfigs = new List<ClientConfig> { clientConfig };
            logic.StartUpdater(clientConfigs, startType);
        }

        /// <summary>
        /// Sets the connection settings for the connection to the server
        /// </summary>
        /// <param name="clientConfig">The config in which those connection settings should be applied</param>
        /// <param name="proxy">The proxy configuration for the connection</param>
        /// <param name="keepAlive">The keep alive setting for the connection</param>
        /// <param name="expect100Continue">The expect 100 continue setting for the connection</param>
        /// <returns></returns>
        public ClientConfig SetConnectionSettings(ClientConfig clientConfig, MILATIAWebProxy proxy, bool keepAlive, bool expect100Continue)
        {
            // Changes the passed config and returns the same instance, so calls can be chained.
            CheckUpdaterInstallation();

            clientConfig.Proxy = proxy;
            clientConfig.KeepAlive = keepAlive;
            clientConfig.Expect100Continue = expect100Continue;

            return clientConfig;
        }

        /// <summary>
        /// Adds an application that should be shutdown before the update is finish
        /// </summary>
        /// <param name="clientConfig">The config in which the shutdown application should be added</param>
        /// <param name="applicationPath">The path to the application that should be shutdown</param>
        /// <returns></returns>
        public ClientConfig SetShutdownApplication(ClientConfig clientConfig, string applicationPath)
        {
            // Single-path form of SetShutdownApplications.
            List<string> shutdownApplications = new List<string>();
            shutdownApplications.Add(applicationPath);

            return SetShutdownApplications(clientConfig, shutdownApplications);
        }

        /// <summary>
        /// Adds an application that should be shutdown before the update is finish
        /// </summary>
        /// <param name="clientConfig">The config in which the shutdown application should be added</param>
        /// <param name="applicationPaths">The path to the application that should be shutdown</param>
        /// <returns></returns>
        public ClientConfig SetShutdownApplications(ClientConfig clientConfig, List<string> applicationPaths)
        {
            CheckUpdaterInstallation();
            // Replaces any existing list rather than adding to it.
            clientConfig.ShutdownApplications = applicationPaths;

            return clientConfig;
        }

        /// <summary>
        /// Starts the MILATIA.Updater.V2.Client.UI.exe in an update process and will wait for it to finish.
        /// This method is for when the application has it's exe open
        /// </summary>
        /// <param name="clientConfig"></param>
        public void Update(ClientConfig clientConfig)
        {
            // Blocks the calling thread until the updater process exits.
            CheckUpdaterInstallation();
            EUpdaterStartType startType = EUpdaterStartType.Update;

            List<ClientConfig> clientConfigs = new List<ClientConfig> { clientConfig };
            logic.StartUpdater(clientConfigs, startType);
        }

        /// <summary>
        /// All configs go to a single updater run, each as its own folder argument.
        /// </summary>
        public void Update(List<ClientConfig> clientConfigs)
        {
            CheckUpdaterInstallation();
            EUpdaterStartType startType = EUpdaterStartType.Update;
            
            logic.StartUpdater(clientConfigs, startType);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Initializes the web api client and asks the server for its updater URL
        /// </summary>
        /// <param name="proxy">The proxy configuration for the connection</param>
        /// <param name="keepAlive">The keep alive setting for the connection</param>
        /// <param name="expect100Continue">The expect 100 continue setting for the connection</param>
        private async Task CheckServiceURL(MILATIAWebProxy proxy, bool keepAlive, bool expect100Continue)
        {
            // Runs once per instance. Connection settings passed on later calls are ignored.
            if (serviceURLAlreadySet)
                return;

            InitializeWebApiClient(expect100Continue, proxy: proxy);

            string serverURL = await GetUpdaterUrlAsync();
            // Later calls go to the updater URL the server named.
            InitializeWebApiClient(expect100Continue, proxy: proxy, forceReload: true, baseURL: serverURL);

            // Set only after the server has answered. A failed request throws before this line, so
            // the next check tries again.
            serviceURLAlreadySet = true;
        }

        /// <summary>
        /// Check if the updater is installed at all at all the correct place
        /// </summary>
        /// <returns>Returns true as long as the updater is installed correctly. Throws an exception otherwise</returns>
        private bool CheckUpdaterInstallation()
        {
            if (isUpdaterInstalled)
                return true;
            else if (updaterException != null)
                throw updaterException;

            // Checks in this order: the registry key, the InstallPath value, and the client exe in
            // that folder. The first missing item decides the error code.
            using (RegistryKey localKey = Registry.LocalMachine.OpenSubKey(AccessConstants.UpdaterRegistryPath))
            {
                if (localKey == null)
                    updaterException = ExceptionHelper.GetUpdaterException(EUpdaterError.UpdaterRegistryPathMissing);
                else
                {
                    string installPath = Convert.ToString(localKey.GetValue(AccessConstants.RegistryInstallPathKey));

                    if (string.IsNullOrWhiteSpace(installPath))
                        updaterException = ExceptionHelper.GetUpdaterException(EUpdaterError.UpdaterRegistryKeyEmpty);
                    else if (
                        !File.Exists(Path.Combine(installPath, AccessConstants.UpdaterClientExe)))
                        updaterException = ExceptionHelper.GetUpdaterException(EUpdaterError.UpdaterClientExeNotFound);
                }
            }

            // The error is kept, so later calls throw this same instance without reading the
            // registry again.
            if (updaterException != null)
                throw updaterException;

            // Success is cached too. Removing the updater afterwards goes unnoticed by this
            // instance.
            return isUpdaterInstalled = true;
        }

        /// <summary>
        /// Asks the server for the newest version of the product
        /// </summary>
        /// <param name="applicationID">The application id as set in the server</param>
        /// <returns>Returns the version no of the server</returns>
        private async Task<string> GetVersionAsync(string applicationID)
        {
            // TimeStamp is left at its default value.
            GetCurrentVersionV1In request = new GetCurrentVersionV1In { ApplicationID = applicationID };
            GetCurrentVersionV1Out result = await webApiClient.ExecuteWebMethod<GetCurrentVersionV1Out>(
                WebApiRoutes.GetCurrentVersionV1, request);

            // Reaching this line means the HTTPS call completed.
            IsSecureConnectionPossible = true;
            return result?.CurrentVersion;
        }

        private async Task<string> GetUpdaterUrlAsync()
        {
            GetUpdaterURLV1Out response = await webApiClient.ExecuteWebMethod<GetUpdaterURLV1Out>(
                WebApiRoutes.GetUpdaterURLV1, new RequestData());

            IsSecureConnectionPossible = true;
            // A null response falls back to the base URL.
            return response?.UpdaterURL ?? GetBaseUrl();
        }

        /// <summary>
        /// The URL value under the updater's registry key, or the default when it is missing.
        /// </summary>
        private string GetBaseUrl()
        {
            string url = logic.GetRegistryValue(AccessConstants.RegistryURLKey, string.Empty);
            return string.IsNullOrWhiteSpace(url) ? DefaultUrl : url;
        }

        /// <summary>
        /// Keeps the existing client unless forceReload is set. The base address is baseURL, or
        /// GetBaseUrl when none is given.
        /// </summary>
        private void InitializeWebApiClient(bool expect100Continue, bool infiniteTimeout = false, MILATIAWebProxy proxy = null, bool forceReload = false, string baseURL = null)
        {
            if (webApiClient != null && !forceReload)
                return;

            webApiClient = new WebApiClient(baseURL ?? GetBaseUrl(), expect100Continue, infiniteTimeout, proxy);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Interface implementation of IDispose. => Disposes open sub properties.
        /// </summary>
        public void Dispose()
        {
            // Clearing the field means a second call does nothing more.
            updaterProcess?.Dispose();
            updaterProcess = null;
        }

        #endregion
    }
}
