/*
 * Runs update checks and updates for a tree of ClientConfig nodes. Container nodes only group
 * children; the other nodes name an application, its install path and its installed version.
 * Version checks compare the version the web service reports with the installed one; the updater
 * client and service versions are read from registry values. An update builds a
 * DataDownloadInformation tree that mirrors the config tree, decides which files to fetch, checks
 * free space per drive, backs up install folders, then downloads and installs node by node,
 * restoring the backup on failure and always deleting the temp download folders. Preparation can
 * also run in the background through PrepareUpdateAsync, and its result is then handed to
 * Update(DataDownloadInformation).
 */
using MILATIA.Updater.V2.Access.Constants;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Client.Logic.Controller;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.DataType.EventArgs;
using MILATIA.Updater.V2.Common.DataType.Interfaces;
using MILATIA.Updater.V2.Common.DataType.Web;
using MILATIA.Updater.V2.Common.Helper.Logging;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.ThirdPartySoftware;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using WebServiceCommon.Exceptions;
using Constants = MILATIA.Updater.V2.Common.DataType.Constants;

namespace MILATIA.Updater.V2.Client.Logic
{
    /// <summary>
    /// Keeps one CommonLogic, one ClientLogicController and a lazily filled service list for its
    /// lifetime. Every recursive walk over config or download trees goes through the private
    /// methods below.
    /// </summary>
    public class UpdaterClientLogic : IUpdaterClientLogic
    {
        #region private variables

        /// <summary>
        /// Shared access point for registry values, web service calls and file operations
        /// (download, copy, backup, restore) used by nearly every method here.
        /// </summary>
        private CommonLogic commonLogic = null;
        private ServiceController[] services = null;
        /// <summary>
        /// Receives this instance in the constructor and handles the collection and shutdown of
        /// running applications.
        /// </summary>
        private ClientLogicController updaterClientController = null;

        #endregion private variables

        #region public events

        /// <summary>
        /// Raised at the start of CompressBackup for each visited node with that node's
        /// ClientConfig as sender. It is raised again with a null sender when compressing a leaf
        /// throws, just before the exception is rethrown.
        /// </summary>
        public event EventHandler CompressBackupStarted;

        /// <summary>
        /// Raised by Update(ClientConfig) after the download tree is collected and before the file
        /// lists are built. It is invoked without a null check, so a handler has to be attached
        /// before Update runs.
        /// </summary>
        public event EventHandler<DownloadInformationsCollectedEventArgs> DownloadInformationsCollectedEvent;

        /// <summary>
        /// Raised from the BeginInvoke completion callback, so handlers run on a thread-pool thread
        /// and not on the caller's thread. Like the other events here, it is invoked without a null
        /// check.
        /// </summary>
        public event EventHandler<PrepareUpdateCompletedEventArgs> PrepareUpdateCompletedEvent;

        public ServiceController[] Services
        {
            get
            {
                if (this.services == null)
                {
                    // Taken once and reused, so services installed or removed after the first
                    // access are not seen by GetService.
                    this.services = ServiceController.GetServices();
                }

                return this.services;
            }
        }

        #endregion public events

        #region public methods

        public UpdaterClientLogic()
        {
            this.commonLogic = new CommonLogic();
            // Passes this instance so the controller can work with this logic object.
            this.updaterClientController = new ClientLogicController(this);
        }

        /// <summary>
        ///		<para>Checks the client version.</para>
        /// </summary>
        /// <param name="clientConfig">Configuration of the current client.</param>
        /// <param name="args">Command line paramters of the current client.</param>
        /// <param name="updaterClientConfig">Out: Returns the configuration of the updater client</param>
        /// <param name="newVersion">Out: Returns the new version of the updater client or <see cref="string.Empty"/> if no update is available.</param>
        /// <returns>Returns <see langword="true"/> if an update is available otherwise <see langword="false"/>.</returns>
        public bool CheckClientVersion(
            ClientConfig clientConfig,
            string[] args,
            out ClientConfig updaterClientConfig,
            out string newVersion)
        {
            // All three values must be present, otherwise no client update check is made. The
            // install path comes from the registry, with or without a trailing separator.
            string applicationID = Constants.EParameter.ClientApplicationID;
            // GetRegistryValue returns an object, and Convert.ToString turns a null into an empty
            // string, so a missing value fails the whitespace check below.
            string installPath = Convert.ToString(commonLogic.UpdaterCommonController.GetRegistryValue("InstallPath", string.Empty));
            string versionNo = Convert.ToString(commonLogic.UpdaterCommonController.GetRegistryValue("ClientVersion", string.Empty));
            // The same exe path is later used both as the application to shut down and as the
            // restart target.
            string applicationPath = Path.Combine(installPath, "MILATIA.Updater.V2.Client.UI.exe");

            if (string.IsNullOrWhiteSpace(applicationID) || string.IsNullOrWhiteSpace(installPath) || string.IsNullOrWhiteSpace(versionNo))
            {
                updaterClientConfig = null;
                newVersion = string.Empty;
                return false;
            }

            ClientConfig currentClientConfig = null;

            // For a container, the first child supplies network and UI settings, so a container
            // config needs at least one child or the index throws.
            if (clientConfig.ContainerConfig)
            {
                currentClientConfig = clientConfig.ChildClients[0];
            }
            else
            {
                currentClientConfig = clientConfig;
            }

            // Built from scratch, so only the listed settings carry over from the current config;
            // the version and install path come from the registry and not from clientConfig.
            updaterClientConfig = new ClientConfig()
            {
                ApplicationID = applicationID,
                ChildClients = new List<ClientConfig>(),
                Expect100Continue = currentClientConfig.Expect100Continue,
                InstallPath = installPath,
                KeepAlive = currentClientConfig.KeepAlive,
                LanguageID = currentClientConfig.LanguageID,
                Proxy = currentClientConfig.Proxy,
                VersionNo = versionNo,
                ShutdownApplications = new List<string>(),
                ShowUI = currentClientConfig.ShowUI
            };

            // The client UI exe is the only entry in the shutdown list.
            updaterClientConfig.ShutdownApplications.Add(applicationPath);

            bool result = false;

            try
            {
                // Any difference between installed and server version counts as an update; see the
                // string comparison in CheckIsNewVersionAvailable.
                result = CheckIsNewVersionAvailable(updaterClientConfig, out newVersion);
            }
            catch (WebServiceException)
            {
                newVersion = string.Empty;
                updaterClientConfig = null;
                return false;
            }

            if (result)
            {
                // Restart information is only filled when an update exists, so
                // GetRestartApplications skips the saved config otherwise.
                updaterClientConfig.RestartExe = applicationPath;
                string restartCommands = string.Empty;
                // args[0] is skipped and each remaining argument is quoted and followed by a
                // space. Example: args {"x", "/a", "b c"} gives "\"/a\" \"b c\" ".
                for (short i = 1; i <= args.Length - 1; i++)
                {
                    restartCommands += string.Format(@"""{0}"" ", args[i]);
                }
                updaterClientConfig.RestartCommands = restartCommands;
            }

            // Saved to the install path whether or not an update was found. The early returns
            // above leave the file untouched.
            commonLogic.UpdaterCommonController.SaveClientConfig(updaterClientConfig, updaterClientConfig.InstallPath);

            return result;
        }

        /// <summary>
        ///		<para>Checks if an update is available for the client itself.</para>
        /// </summary>
        /// <param name="clientConfig">Current configuration of the client.</param>
        /// <returns><see langword="true"/> if an update is available otherwise <see langword="false"/>.</returns>
        public bool CheckIsNewVersionAvailable(ClientConfig clientConfig, out string currentVersion)
        {
            try
            {
                // The proxy is only applied when the config has one; a null proxy leaves the web
                // service controller as it is.
                if (clientConfig.Proxy != null)
                {
                    commonLogic.WebServiceController.SetProxy(clientConfig.Proxy, clientConfig.KeepAlive, clientConfig.Expect100Continue);
                }

                currentVersion = commonLogic.WebServiceController.GetCurrentVersion(clientConfig.ApplicationID);
                // Plain string inequality, not an ordering. Installed "2.0.1" against server
                // "2.0.0" also returns true.
                return !currentVersion.Equals(clientConfig.VersionNo);
            }
            catch (WebServiceException ex)
            {
                // Only WebServiceException is caught here; any other exception propagates to the
                // caller.
                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                currentVersion = string.Empty;
                return false;
            }
        }

        /// <summary>
        ///		<para>Checks if at least one of the updater clients has a new version available.</para>
        /// </summary>
        public bool CheckIsNewVersionAvailable(ClientConfig clientConfig)
        {
            if (clientConfig.Proxy != null)
            {
                commonLogic.WebServiceController.SetProxy(clientConfig.Proxy, clientConfig.KeepAlive, clientConfig.Expect100Continue);
            }

            bool result = false;
            string currentVersion = string.Empty;

            // Only non-container nodes query the server. Containers skip straight to their
            // children.
            if (clientConfig.ContainerConfig == false)
            {
                try
                {
                    currentVersion = commonLogic.WebServiceController.GetCurrentVersion(clientConfig.ApplicationID);
                    result = !currentVersion.Equals(clientConfig.VersionNo);
                }
                catch (WebServiceException ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                    // A web service error returns false at once, so the children of this node are
                    // not checked.
                    return false;
                }

                if (result == false)
                {
                    // Equal versions can still mean an update when third-party software listed for
                    // the server version has to be installed.
                    result = CheckThirdPartyRequirements(clientConfig, currentVersion);
                }
            }

            // Children are visited in order until the first one reports an update. Example:
            // children A (no update) and B (update) give true after checking B; a third child C
            // would not be queried.
            if (result == false && clientConfig.ChildClients.Count > 0)
            {
                foreach (ClientConfig child in clientConfig.ChildClients)
                {
                    result = CheckIsNewVersionAvailable(child);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///		<para>Checks the service version.</para>
        /// </summary>
        /// <param name="clientConfig">Configuration of the current client.</param>
        /// <param name="serviceClientConfig">Out: Returns the configuration of the service client</param>
        /// <param name="newVersion">Out: Returns the new version of the service client or <see cref="string.Empty"/> if no update is available.</param>
        /// <returns>Returns <see langword="true"/> if an update is available otherwise <see langword="false"/>.</returns>
        public bool CheckServiceVersion(
            ClientConfig clientConfig,
            out ClientConfig serviceClientConfig,
            out string newVersion)
        {
            string applicationID = Constants.EParameter.ServiceApplicationID;
            // Same registry pattern as CheckClientVersion, but with the service install path and
            // service version keys.
            string installPath = Convert.ToString(commonLogic.UpdaterCommonController.GetRegistryValue("ServiceInstallPath", string.Empty));
            string versionNo = Convert.ToString(commonLogic.UpdaterCommonController.GetRegistryValue("ServiceVersion", string.Empty));

            if (string.IsNullOrWhiteSpace(applicationID) || string.IsNullOrWhiteSpace(installPath) || string.IsNullOrWhiteSpace(versionNo))
            {
                serviceClientConfig = null;
                newVersion = string.Empty;
                return false;
            }

            serviceClientConfig = new ClientConfig()
            {
                ApplicationID = applicationID,
                ChildClients = new List<ClientConfig>(),
                InstallPath = installPath,
                LanguageID = 0,
                VersionNo = versionNo
            };

            // clientConfig may be null. The service config then keeps LanguageID 0 and gets no
            // proxy or network settings.
            if (clientConfig != null)
            {
                ClientConfig currentClientConfig = null;

                if (clientConfig.ContainerConfig)
                {
                    // As in CheckClientVersion, a container needs at least one child here.
                    currentClientConfig = clientConfig.ChildClients[0];
                }
                else
                {
                    currentClientConfig = clientConfig;
                }

                serviceClientConfig.Expect100Continue = currentClientConfig.Expect100Continue;
                serviceClientConfig.KeepAlive = currentClientConfig.KeepAlive;
                serviceClientConfig.LanguageID = currentClientConfig.LanguageID;
                serviceClientConfig.Proxy = currentClientConfig.Proxy;
                serviceClientConfig.ShowUI = currentClientConfig.ShowUI;
            }

            bool result = false;

            try
            {
                // Unlike the client check, the service config is not saved and no restart
                // information is set.
                result = CheckIsNewVersionAvailable(serviceClientConfig, out newVersion);
            }
            catch (WebServiceException ex)
            {
                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                serviceClientConfig = null;
                newVersion = string.Empty;
                return false;
            }

            return result;
        }

        public ClientConfig GetClientConfig(string configPath)
        {
            // Loads the config through the common controller; no caching happens here.
            return this.commonLogic.UpdaterCommonController.GetClientConfig(configPath);
        }

        /// <summary>
        /// Merges the shutdown lists of the whole tree into one list, with one entry per
        /// ApplicationPath.
        /// </summary>
        public async Task<List<ShutdownApplicationInformation>> GetShutdownApplicationInformations(ClientConfig clientConfig)
        {
            Dictionary<string, ShutdownApplicationInformation> shutdownApplications = new Dictionary<string, ShutdownApplicationInformation>();

            // A container's own ShutdownApplications list is not read; only its children
            // contribute.
            if (clientConfig.ContainerConfig == false)
            {
                shutdownApplications = await this.updaterClientController.GetShutdownApplicationInformations(clientConfig.ShutdownApplications);
            }

            foreach (var child in clientConfig.ChildClients)
            {
                // Children are awaited one after another, so their lookups never run in parallel.
                foreach (var childApplication in await GetShutdownApplicationInformations(child))
                {
                    // The first entry for a path wins: the node's own entries come first, then
                    // those of its children in order.
                    if (shutdownApplications.ContainsKey(childApplication.ApplicationPath) == false)
                    {
                        shutdownApplications.Add(childApplication.ApplicationPath, childApplication);
                    }
                }
            }

            return shutdownApplications.Values.ToList();
        }

        public EUpdateResult PrepareUpdateAsync(ClientConfig clientConfig)
        {
            // Collection, file lists and downloads run in the background through the delegate's
            // BeginInvoke. The outcome is reported only by PrepareUpdateCompletedEvent.
            Func<ClientConfig, DataDownloadInformation> worker = PrepareUpdateAsyncInternal;
            AsyncCallback completedCallback = new AsyncCallback(PrepareUpdateCompleted);
            // The delegate is passed as async state so the callback can recover it and call
            // EndInvoke.
            worker.BeginInvoke(clientConfig, completedCallback, worker);

            // Always the same value, returned before the preparation has finished; it says nothing
            // about whether an update exists.
            return EUpdateResult.NoUpdate;
        }

        public void RestartApplications(ClientConfig clientConfig)
        {
            Dictionary<string, List<string>> restartApplications = new Dictionary<string, List<string>>();
            // Maps each restart exe to its distinct argument strings, gathered from the whole
            // config tree.
            restartApplications = GetRestartApplications(clientConfig, restartApplications);

            foreach (var entry in restartApplications)
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = entry.Key;
                // One process is started per distinct argument string. The same ProcessStartInfo
                // is reused with only Arguments replaced, and the started processes are not waited
                // for.
                foreach (string command in entry.Value)
                {
                    startInfo.Arguments = command;
                    Process.Start(startInfo);
                }
            }
        }

        public void RestartUpdaterService(bool forceUpdate)
        {
            // Looked up by exact ServiceName, including the ".exe" suffix.
            ServiceController service = GetService("MILATIA.Updater.V2.Service.exe");
            // Registry.GetValue returns null when the key does not exist, which the null
            // coalescing turns into 0. Only a Start value equal to ServiceStartMode.Disabled stops
            // the restart.
            int startType = (int)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\MILATIA.Updater.V2.Service.exe", "Start", 0) ?? 0);
            if (service != null && startType != (int)ServiceStartMode.Disabled)
            {
                try
                {
                    // Only a stopped service is started. Pending or running states are left alone.
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        service.Start();
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                }
                catch (Exception ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                }

                if (forceUpdate)
                {
                    try
                    {
                        // A service that fails to start never runs, so the wait ends after 30
                        // seconds with a TimeoutException, which is logged below.
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                        // After the service reaches Running, custom command 129 is sent through
                        // ExecuteCommand. Any failure in the wait or the command is only logged.
                        service.ExecuteCommand(129);
                    }
                    catch (Exception ex)
                    {
                        LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                    }
                }
            }
        }

        /// <summary>
        ///		<para>Runs an update for the client using a console mode.</para>
        /// </summary>
        /// <param name="updaterClientConfig">Configuration of the client.</param>
        /// <param name="newVersion">New version of the updater.</param>
        public void RunClientUpdate(ClientConfig updaterClientConfig, string newVersion)
        {
            // The registry value is joined to the exe name by string concatenation, not
            // Path.Combine.
            object serviceInstallPath = commonLogic.UpdaterCommonController.GetRegistryValue("ServiceInstallPath", string.Empty);
            ProcessStartInfo pinfo = new ProcessStartInfo();
            pinfo.FileName = serviceInstallPath + @"\MILATIA.Updater.V2.Service.exe";
            pinfo.Arguments = "/runconsole 1";

            Process process = new Process()
            {
                EnableRaisingEvents = true,
                StartInfo = pinfo
            };

            process.Start();
            // Blocks the caller until the console-mode process exits; its exit code is not read.
            process.WaitForExit();
        }

        /// <summary>
        ///		<para>Update the service using the client environment</para>
        /// </summary>
        /// <param name="serviceClientConfig">Configuration of the service.</param>
        /// <param name="newVersion">New version of the service.</param>
        public void RunServiceUpdate(ClientConfig serviceClientConfig, string newVersion)
        {
            ServiceController service = GetService("MILATIA.Updater.V2.Service.exe");
            // Toggles the service: a running service is stopped (with a kill fallback) and a
            // stopped one is started.
            HandleStartStopService(service, "MILATIA.Updater.V2.Service");

            List<ClientConfig> clients = new List<ClientConfig>();
            clients.Add(serviceClientConfig);
            // The updater runs in console mode with just the service config.
            Process process = commonLogic.UpdaterCommonController.StartUpdater(clients, EUpdaterStartType.StartInConsoleMode_CheckNew);
            process.WaitForExit();

            // The registry version is written after the process exits, whatever the process did.
            commonLogic.UpdaterCommonController.SetRegistryValue("ServiceVersion", newVersion);
        }

        public ClosedProcessInformation ShutdownApplications(List<ShutdownApplicationInformation> shutdownApplications)
        {
            return updaterClientController.ShutdownApplications(shutdownApplications);
        }

        /// <summary>
        ///		<para>Runs the update.</para>
        /// </summary>
        /// <param name="clientConfig">Configuration of the client.</param>
        public EUpdateResult Update(ClientConfig clientConfig)
        {
            // Kept null until collection succeeds, so the finally block knows whether there are
            // folders to delete.
            DataDownloadInformation dataDownloadInformation = null;
            try
            {
                // The recursive check covers children and required third-party software as well as
                // this node's version.
                if (!CheckIsNewVersionAvailable(clientConfig))
                {
                    return EUpdateResult.NoUpdateAvailable;
                }

                // Collection creates one temp folder per node and may add third-party child
                // configs to clientConfig.ChildClients.
                dataDownloadInformation = GetDataDownloadInformations(clientConfig, 1);
                DownloadInformationsCollectedEvent.Invoke(this, new DownloadInformationsCollectedEventArgs() { DataDownloadInformation = dataDownloadInformation });
                // Has to follow collection, because it reads each node's CurrentVersion filled in
                // there.
                GetFilesToDownload(dataDownloadInformation);
                // Checked before the backup, so running short of space changes nothing in the
                // install folders; the temp folders are still removed in finally.
                if (!CheckRequiredDiscSpace(dataDownloadInformation))
                {
                    return EUpdateResult.NotEnoughDiscSpace;
                }

                // The backup has to exist before UpdateWithChild writes into install folders,
                // because restore depends on it.
                BackupCurrentVersion(clientConfig);
                try
                {
                    EUpdateResult result = UpdateWithChild(dataDownloadInformation);
                    if (result == EUpdateResult.Successful)
                    {
                        dataDownloadInformation.UpdateState = EUpdateState.Completed;
                    }
                    else
                    {
                        // Failed file details are logged before the restore so the reason survives
                        // in the log.
                        foreach (ProgressDetail progress in dataDownloadInformation.Details)
                        {
                            if (progress.FileState == EFileState.Failed)
                            {
                                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, progress.Exception);
                            }
                        }

                        // A failed restore outranks the update result and is returned instead.
                        if (!RestoreBackup(clientConfig))
                        {
                            return EUpdateResult.RestoreBackupFailed;
                        }
                    }

                    // Also runs after a successful restore. CompressBackup rethrows its
                    // exceptions, so a compression failure lands in the catch below.
                    CompressBackup(clientConfig);
                    return result;
                }
                catch (Exception ex)
                {
                    // Catches every exception after the backup, including a WebServiceException,
                    // so network errors at this stage give InternalError or RestoreBackupFailed,
                    // not NetworkError.
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                    if (!RestoreBackup(clientConfig))
                    {
                        return EUpdateResult.RestoreBackupFailed;
                    }
                    return EUpdateResult.InternalError;
                }
            }
            catch (WebServiceException ex)
            {
                // Reached only for web service errors before the backup: the version check,
                // collection, file lists or the disk check.
                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                return EUpdateResult.NetworkError;
            }
            finally
            {
                // The download folders go whatever the result.
                if (dataDownloadInformation != null)
                {
                    DeleteDownloadFolders(dataDownloadInformation);
                }
            }
        }

        /// <summary>
        ///		<para>Runs the update.</para>
        /// </summary>
        /// <param name="dataDownloadInformation">Prepared download informations of the client.</param>
        /// <remarks>Gets the file informations asynchronous by calling first <see cref="PrepareUpdateAsync"/>.</remarks>
        public EUpdateResult Update(DataDownloadInformation dataDownloadInformation)
        {
            try
            {
                // No version check and no disk space check here; the prepared tree from
                // PrepareUpdateAsync is used as is.
                BackupCurrentVersion(dataDownloadInformation.ApplicationClientConfig);
                try
                {
                    EUpdateResult result = UpdateWithChild(dataDownloadInformation);

                    if (result != EUpdateResult.Successful)
                    {
                        if (!RestoreBackup(dataDownloadInformation.ApplicationClientConfig))
                        {
                            return EUpdateResult.RestoreBackupFailed;
                        }
                    }
                    else
                    {
                        // Here failed file details are logged on the successful path, while a
                        // failed result goes straight to the restore.
                        foreach (ProgressDetail progress in dataDownloadInformation.Details)
                        {
                            if (progress.FileState == EFileState.Failed)
                            {
                                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, progress.Exception);
                            }
                        }
                    }

                    CompressBackup(dataDownloadInformation.ApplicationClientConfig);
                    return result;
                }
                catch (Exception ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                    if (!RestoreBackup(dataDownloadInformation.ApplicationClientConfig))
                    {
                        return EUpdateResult.RestoreBackupFailed;
                    }
                    return EUpdateResult.InternalError;
                }
            }
            catch (WebServiceException ex)
            {
                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                return EUpdateResult.NetworkError;
            }
            finally
            {
                // Called without a null check, so dataDownloadInformation must not be null.
                DeleteDownloadFolders(dataDownloadInformation);
            }
        }
        #endregion public methods

        #region private methods

        private void BackupCurrentVersion(ClientConfig clientConfig)
        {
            // Only containers recurse. A leaf backs up its own install path only, so third-party
            // child configs attached to a leaf are not backed up.
            if (clientConfig.ContainerConfig)
            {
                foreach (ClientConfig child in clientConfig.ChildClients)
                {
                    BackupCurrentVersion(child);
                }
            }
            else
            {
                commonLogic.UpdaterCommonController.BackupCurrentVersion(clientConfig.InstallPath);
            }
        }

        /// <summary>
        /// Sums package sizes per drive root. Example: a leaf on C: with 50, a child on C: with 30
        /// and a child on D: with 20 give {C:\ = 80, D:\ = 20}.
        /// </summary>
        private Dictionary<string, long> CalculateRequiredDiscSpace(DataDownloadInformation dataDownloadInformation)
        {
            Dictionary<string, long> requiredDiscSpace = new Dictionary<string, long>();

            if (dataDownloadInformation.ApplicationClientConfig.ContainerConfig == false)
            {
                long packageSize = dataDownloadInformation.ApplicationVersionConfig.PackageSize;
                // DriveInfo reduces the install path to its root, so every node on the same drive
                // shares one dictionary key.
                DriveInfo drive = new DriveInfo(dataDownloadInformation.ApplicationClientConfig.InstallPath);
                requiredDiscSpace.Add(drive.RootDirectory.Name, packageSize);
            }

            if (dataDownloadInformation.ChildDataDownloadInformations != null)
            {
                foreach (DataDownloadInformation childDataDownloadInformation in dataDownloadInformation.ChildDataDownloadInformations.Values)
                {
                    foreach (var entry in CalculateRequiredDiscSpace(childDataDownloadInformation))
                    {
                        // Child totals are merged into this node's totals, so the sums grow from
                        // the leaves up.
                        if (requiredDiscSpace.TryGetValue(entry.Key, out long value))
                        {
                            value += entry.Value;
                            requiredDiscSpace[entry.Key] = value;
                        }
                        else
                        {
                            requiredDiscSpace.Add(entry.Key, entry.Value);
                        }
                    }
                }
            }

            return requiredDiscSpace;
        }

        private bool CheckRequiredDiscSpace(DataDownloadInformation dataDownloadInformation)
        {
            Dictionary<string, long> requiredDiscSpace = CalculateRequiredDiscSpace(dataDownloadInformation);

            foreach (var entry in requiredDiscSpace)
            {
                DriveInfo drive = new DriveInfo(entry.Key);
                // Equal counts as too little. Free space of exactly 100 for a need of 100 fails
                // the check. The first drive short of space ends the loop.
                if (drive.AvailableFreeSpace <= entry.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as a listed third-party application meets its requirements (is to be
        /// installed), and false when none does or none is listed.
        /// </summary>
        private bool CheckThirdPartyRequirements(ClientConfig clientConfig, string currentVersion)
        {
            bool result = false;

            string downloadUrl = string.Empty;
            // Looks up the version config of the server's current version, not of the installed
            // one.
            ApplicationVersionConfig applicationVersionConfig = commonLogic.WebServiceController.GetApplicationVersionConfig(clientConfig.ApplicationID, currentVersion, out downloadUrl);
            // A null ThirdPartySoftware list makes the null-conditional count null, so the
            // comparison is false and the method returns false.
            if (applicationVersionConfig.ThirdPartySoftware?.Count > 0)
            {
                foreach (string thirdPartyApplication in applicationVersionConfig.ThirdPartySoftware)
                {
                    result = ThirdPartyApplications.DoesThirdPartyApplicationMeetRequirements(thirdPartyApplication);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        private void CompressBackup(ClientConfig clientConfig)
        {
            // Raised before the recursion, so container nodes also raise it for themselves ahead
            // of their children.
            CompressBackupStarted?.Invoke(clientConfig, EventArgs.Empty);
            if (clientConfig.ContainerConfig)
            {
                foreach (ClientConfig child in clientConfig.ChildClients)
                {
                    // An exception from one child stops the loop, so the remaining children are
                    // not compressed.
                    CompressBackup(child);
                }
            }
            else
            {
                try
                {
                    commonLogic.UpdaterCommonController.CompressBackup(clientConfig.InstallPath);
                }
                catch (Exception)
                {
                    CompressBackupStarted?.Invoke(null, EventArgs.Empty);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the download folders of the tree from the temp folder.
        /// </summary>
        private void DeleteDownloadFolders(DataDownloadInformation dataDownloadInformation)
        {
            // Each node owns its own temp folder, so every level is deleted separately.
            if (Directory.Exists(dataDownloadInformation.DownloadDataFolderPath))
            {
                Directory.Delete(dataDownloadInformation.DownloadDataFolderPath, true);
            }

            // ChildDataDownloadInformations is always created in GetDataDownloadInformations, so a
            // tree built there can be walked without null checks.
            foreach (DataDownloadInformation child in dataDownloadInformation.ChildDataDownloadInformations.Values)
            {
                DeleteDownloadFolders(child);
            }
        }

        private EUpdateResult DoSingleUpdate(DataDownloadInformation dataDownloadInformation)
        {
            string sourcePath = dataDownloadInformation.DownloadDataFolderPath;
            string targetPath = dataDownloadInformation.ApplicationClientConfig.InstallPath;

            // Package type decides the path: ExeFile runs a third-party installer, anything else
            // copies files into the install folder.
            if (dataDownloadInformation.ApplicationVersionConfig.PackageType == (int)EPackageType.ExeFile)
            {
                try
                {
                    // The requirements are checked again for this node's own application ID at
                    // install time.
                    bool isThirdPartyAppllicationUpdated = ThirdPartyApplications.DoesThirdPartyApplicationMeetRequirements(dataDownloadInformation.ApplicationClientConfig.ApplicationID);
                    if (!isThirdPartyAppllicationUpdated)
                    {
                        // NoUpdateAvailable is not Successful or NoUpdate, so UpdateWithChild
                        // stops there and the caller restores the backup.
                        return EUpdateResult.NoUpdateAvailable;
                    }
                    else
                    {
                        dataDownloadInformation.UpdateState = EUpdateState.InstallingThirdPartySoftware;
                        // With no third-party application found for the ID, the null-conditional
                        // call installs nothing, yet the node is still reported as Successful.
                        ThirdPartyApplications.GetThirdPartyApplication(dataDownloadInformation.ApplicationClientConfig.ApplicationID)?.Install(dataDownloadInformation);
                        dataDownloadInformation.UpdateState = EUpdateState.Completed;
                        return EUpdateResult.Successful;
                    }
                }
                catch (Exception ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                    return EUpdateResult.InternalError;
                }
            }
            else
            {
                try
                {
                    // The first toggle stops a running service (or starts a stopped one) before
                    // files are copied.
                    HandleStartStopService(dataDownloadInformation);

                    dataDownloadInformation.UpdateState = EUpdateState.Updating;
                    // CopyFiles returns the files it could not copy; the per-file states are kept
                    // in dataDownloadInformation.Details.
                    List<FileInfo> failedFiles = commonLogic.UpdaterCommonController.CopyFiles(sourcePath, targetPath, dataDownloadInformation);

                    if (failedFiles.Count > 0)
                    {
                        foreach (ProgressDetail progress in dataDownloadInformation.Details)
                        {
                            // Only entries marked CopyIgnoringLater are logged here.
                            if (progress.FileState == EFileState.CopyIgnoringLater)
                            {
                                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, progress.Exception);
                            }
                        }
                    }

                    dataDownloadInformation.UpdateState = EUpdateState.CleanUp;

                    // FilesToDelete entries are relative to the install path.
                    foreach (string removeFile in dataDownloadInformation.ApplicationVersionConfig.FilesToDelete)
                    {
                        string deleteFile = Path.Combine(targetPath, removeFile);
                        // Entries that resolve outside the install folder, for example through
                        // "..", are skipped, as are files that do not exist.
                        if (IsPathInsideFolder(targetPath, deleteFile) && File.Exists(deleteFile))
                        {
                            File.Delete(deleteFile);
                        }
                    }

                    // The second toggle reverses the first, so a service stopped for the copy is
                    // started again. An exception before this line skips it.
                    HandleStartStopService(dataDownloadInformation);

                    if (failedFiles.Count == 0)
                    {
                        dataDownloadInformation.UpdateState = EUpdateState.Completed;
                        return EUpdateResult.Successful;
                    }
                    else
                    {
                        // Cleanup and the service toggle have already run even when copies failed.
                        return EUpdateResult.CopyFailed;
                    }
                }
                catch (Exception ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                    return EUpdateResult.InternalError;
                }
            }
        }

        /// <summary>
        /// Builds one DataDownloadInformation per config node, recursing into children with
        /// currentLevel + 1, so the root has level 1.
        /// </summary>
        private DataDownloadInformation GetDataDownloadInformations(ClientConfig clientConfig, int currentLevel)
        {
            if (clientConfig.Proxy != null)
            {
                commonLogic.WebServiceController.SetProxy(clientConfig.Proxy, clientConfig.KeepAlive, clientConfig.Expect100Continue);
            }

            // A GUID-named folder under the temp path gives each node its own download folder.
            // Containers get one too.
            string downloadFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(downloadFolder);

            DataDownloadInformation result = new DataDownloadInformation()
            {
                ApplicationClientConfig = clientConfig,
                ChildDataDownloadInformations = new Dictionary<string, DataDownloadInformation>(),
                DownloadDataFolderPath = downloadFolder,
                FilesToDownload = new List<FileInformation>(),
                Level = currentLevel,
                UpdateState = EUpdateState.Created
            };

            if (clientConfig.ContainerConfig == false)
            {
                // Only leaves query the server for the current version, the version config and the
                // active data URL.
                result.CurrentVersion = commonLogic.WebServiceController.GetCurrentVersion(clientConfig.ApplicationID);
                string downloadURL = string.Empty;
                result.ApplicationVersionConfig = commonLogic.WebServiceController.GetApplicationVersionConfig(clientConfig.ApplicationID, result.CurrentVersion, out downloadURL);
                result.UpdaterURL = commonLogic.WebServiceController.GetActiveDataURL();

                if (result.ApplicationVersionConfig.ThirdPartySoftware?.Count > 0)
                {
                    foreach (string thirdPartyApplication in result.ApplicationVersionConfig.ThirdPartySoftware)
                    {
                        // Only third-party software that meets its requirements becomes a child
                        // node.
                        bool meetRequirements = ThirdPartyApplications.DoesThirdPartyApplicationMeetRequirements(thirdPartyApplication);

                        if (meetRequirements)
                        {
                            // Third-party children install at the system drive root and have an
                            // empty VersionNo, so GetFilesToDownload treats them as differing from
                            // any non-empty server version.
                            ClientConfig childClientConfig = new ClientConfig()
                            {
                                ApplicationID = thirdPartyApplication,
                                ChildClients = new List<ClientConfig>(),
                                InstallPath = Path.GetPathRoot(Environment.SystemDirectory),
                                InternalApplicationID = thirdPartyApplication,
                                LanguageID = 0,
                                RestartCommands = string.Empty,
                                RestartExe = string.Empty,
                                VersionNo = string.Empty
                            };
                            // Changes the caller's config tree, so later walks over ChildClients
                            // (backup, restore, restart) also see this child.
                            clientConfig.ChildClients.Add(childClientConfig);

                            result.ChildDataDownloadInformations.Add(thirdPartyApplication, GetDataDownloadInformations(childClientConfig, currentLevel + 1));
                        }
                    }
                }
            }

            // Child download nodes are keyed by ApplicationID; a config child whose ID is already
            // present, such as a third-party child added just above, is not collected twice.
            foreach (ClientConfig child in clientConfig.ChildClients)
            {
                if (result.ChildDataDownloadInformations.ContainsKey(child.ApplicationID) == false)
                {
                    result.ChildDataDownloadInformations.Add(child.ApplicationID, GetDataDownloadInformations(child, currentLevel + 1));
                }
            }

            return result;
        }

        private void GetFilesToDownload(DataDownloadInformation dataDownloadInformation)
        {
            // File lists are only built for leaves whose installed version differs from the server
            // version; otherwise FilesToDownload stays the empty list created during collection.
            if (dataDownloadInformation.ApplicationClientConfig.ContainerConfig == false && !dataDownloadInformation.CurrentVersion.Equals(dataDownloadInformation.ApplicationClientConfig.VersionNo))
            {
                Dictionary<string, ChecksumInfo> checksums = commonLogic.WebServiceController.GetHashcodeFile(dataDownloadInformation.ApplicationClientConfig.ApplicationID, dataDownloadInformation.CurrentVersion);
                // The server's checksums for the current version are compared against the files in
                // the install path to choose what to fetch.
                dataDownloadInformation.FilesToDownload = commonLogic.UpdaterCommonController.GetFileNamesToDownload(dataDownloadInformation.ApplicationClientConfig.InstallPath, checksums);
            }

            foreach (DataDownloadInformation child in dataDownloadInformation.ChildDataDownloadInformations.Values)
            {
                GetFilesToDownload(child);
            }
        }

        /// <summary>
        /// Walks children before the node itself, filling the shared dictionary, which is also
        /// returned.
        /// </summary>
        private Dictionary<string, List<string>> GetRestartApplications(ClientConfig clientConfig, Dictionary<string, List<string>> restartApplications)
        {
            foreach (ClientConfig child in clientConfig.ChildClients)
            {
                restartApplications = GetRestartApplications(child, restartApplications);
            }

            // Nodes without a RestartExe add nothing.
            if (!string.IsNullOrWhiteSpace(clientConfig.RestartExe))
            {
                if (restartApplications.TryGetValue(clientConfig.RestartExe, out List<string> commands))
                {
                    bool exists = false;
                    foreach (string command in commands)
                    {
                        // Exact, case-sensitive comparison of the whole argument string. A
                        // duplicate is added only once per exe.
                        exists = command.Equals(clientConfig.RestartCommands);
                        if (exists)
                        {
                            break;
                        }
                    }

                    if (!exists)
                    {
                        restartApplications[clientConfig.RestartExe].Add(clientConfig.RestartCommands);
                    }
                }
                else
                {
                    commands = new List<string>();
                    commands.Add(clientConfig.RestartCommands);
                    restartApplications.Add(clientConfig.RestartExe, commands);
                }
            }

            return restartApplications;
        }

        private ServiceController GetService(string serviceName)
        {
            // Matches ServiceName exactly and case-sensitively. Returns null when no service
            // matches.
            foreach (ServiceController service in Services)
            {
                if (service.ServiceName.Equals(serviceName))
                {
                    return service;
                }
            }
            return null;
        }

        private void HandleStartStopService(ServiceController service, string serviceProcessName)
        {
            if (service != null)
            {
                // Acts as a toggle. StopPending counts as stopped, so Start is called for it; any
                // other state leads to Stop.
                if (service.Status.Equals(ServiceControllerStatus.Stopped) || service.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    service.Start();
                }
                else
                {
                    service.Stop();
                    // Cannot stop the manager service so we need to the wait the status and try to kill the process
                    try
                    {
                        // Waits at most three seconds. On timeout, every process whose name equals
                        // either the process name or the service name is killed.
                        service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(3));
                    }
                    catch (System.ServiceProcess.TimeoutException ex)
                    {
                        LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                        foreach (Process process in Process.GetProcesses())
                        {
                            if (process.ProcessName.Equals(serviceProcessName) || process.ProcessName.Equals(service.ServiceName))
                            {
                                try
                                {
                                    process.Kill();
                                }
                                catch (Win32Exception exKill)
                                {
                                    // A process that cannot be killed is logged and the loop moves
                                    // on to the next one.
                                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, exKill);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void HandleStartStopService(DataDownloadInformation dataDownloadInformation)
        {
            // Only Package updates touch a service; the service and process names come from the
            // version config. An unknown service name makes GetService return null, and nothing
            // happens.
            if (dataDownloadInformation.ApplicationVersionConfig.PackageType == (int)EPackageType.Package)
            {
                ServiceController service = GetService(dataDownloadInformation.ApplicationVersionConfig.ServiceName);
                HandleStartStopService(service, dataDownloadInformation.ApplicationVersionConfig.ServiceProcessName);
            }
        }

        /// <summary>
        /// Checks containment on full paths. Example: base "C:\App" and path
        /// "C:\App\..\Other\x.dll" resolve to "C:\App\" and "C:\Other\x.dll", so the result is
        /// false.
        /// </summary>
        private static bool IsPathInsideFolder(string basePath, string path)
        {
            string baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFullPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops "C:\AppData\x" from matching base "C:\App". An
                // empty base means the current directory.
                baseFullPath += Path.DirectorySeparatorChar;
            }

            string fullPath = Path.GetFullPath(path);
            // Compared case-insensitively.
            return fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
        }

        private void PrepareDownloadFiles(DataDownloadInformation dataDownloadInformation)
        {
            if (dataDownloadInformation.ApplicationClientConfig.ContainerConfig == false)
            {
                // Downloads only for leaves, then recurses into every child.
                commonLogic.UpdaterCommonController.DownloadFiles(dataDownloadInformation);
            }

            foreach (DataDownloadInformation child in dataDownloadInformation.ChildDataDownloadInformations.Values)
            {
                PrepareDownloadFiles(child);
            }
        }

        private DataDownloadInformation PrepareUpdateAsyncInternal(ClientConfig clientConfig)
        {
            // Same collection and file-list steps as Update(ClientConfig), plus the downloads, but
            // no version check, disk check or backup.
            DataDownloadInformation dataDownloadInformation = GetDataDownloadInformations(clientConfig, 1);
            GetFilesToDownload(dataDownloadInformation);
            PrepareDownloadFiles(dataDownloadInformation);
            return dataDownloadInformation;
        }

        private void PrepareUpdateCompleted(IAsyncResult result)
        {
            // Gets back the delegate passed as async state so EndInvoke can be called on it.
            Func<ClientConfig, DataDownloadInformation> worker = (Func<ClientConfig, DataDownloadInformation>)result.AsyncState;
            // EndInvoke rethrows any exception from the preparation; it is logged, and the event
            // then carries no DataDownloadInformation.
            DataDownloadInformation dataDownloadInformation;
            try
            {
                dataDownloadInformation = worker.EndInvoke(result);
            }
            catch (Exception ex)
            {
                LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, ex);
                // The event args carry no DataDownloadInformation, which marks the failed
                // preparation for handlers.
                PrepareUpdateCompletedEvent.Invoke(this, new PrepareUpdateCompletedEventArgs());
                return;
            }

            // Details of failed files are logged, but the prepared data is still handed to the
            // event.
            foreach (ProgressDetail progress in dataDownloadInformation.Details)
            {
                if (progress.FileState == EFileState.Failed)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, Constants.EParameter.ClientApplicationID, progress.Exception);
                }
            }

            PrepareUpdateCompletedEvent.Invoke(this, new PrepareUpdateCompletedEventArgs() { DataDownloadInformation = dataDownloadInformation });
        }

        private bool RestoreBackup(ClientConfig clientConfig)
        {
            bool result = true;

            // A container visits all children even after one restore fails, and reports false if
            // any failed.
            if (clientConfig.ContainerConfig)
            {
                foreach (ClientConfig child in clientConfig.ChildClients)
                {
                    if (!RestoreBackup(child))
                    {
                        result = false;
                    }
                }
            }
            else
            {
                // A leaf restores only its own install path; its third-party child configs are not
                // restored.
                result = commonLogic.UpdaterCommonController.RestoreBackup(clientConfig.InstallPath);
            }

            return result;
        }

        private EUpdateResult UpdateWithChild(DataDownloadInformation dataDownloadInformation)
        {
            // Starts as NoUpdate, so a container with no own update falls through to its children.
            EUpdateResult result = EUpdateResult.NoUpdate;
            dataDownloadInformation.UpdateState = EUpdateState.Downloading;

            if (dataDownloadInformation.ApplicationClientConfig.ContainerConfig == false)
            {
                // A download that ends in DownloadFailed returns InternalError before anything is
                // copied.
                commonLogic.UpdaterCommonController.DownloadFiles(dataDownloadInformation);

                if (dataDownloadInformation.UpdateState == EUpdateState.DownloadFailed)
                {
                    return EUpdateResult.InternalError;
                }

                result = DoSingleUpdate(dataDownloadInformation);
            }

            // Children update in order, and the first non-successful child result is returned at
            // once. Example: children A Successful and B CopyFailed return CopyFailed. A container
            // without children returns NoUpdate.
            if (result == EUpdateResult.Successful || result == EUpdateResult.NoUpdate)
            {
                foreach (DataDownloadInformation child in dataDownloadInformation.ChildDataDownloadInformations.Values)
                {
                    result = UpdateWithChild(child);
                    if (result != EUpdateResult.Successful)
                    {
                        return result;
                    }
                }
            }

            return result;
        }
        #endregion private methods
    }
}
