/*
 * Runs the service side of the updater. It keeps the web service URL and proxy in step with the
 * registry and the client config, starts a service self-update when versions differ, and updates
 * the updater client. UpdateClient loads the client config from disk or builds it from registry
 * values, then compares its version with the server's. When they differ, it stops running client
 * processes, backs up the install folder, checks disk space, downloads into a temporary folder,
 * copies the files in, deletes the listed files and saves the new version. A single CommonLogic
 * instance, shared with ServiceLogicController, supplies the web, registry and file operations.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;

using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Web;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Access.Constants;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.Common.Helper.Logging;
using MILATIA.Updater.V2.Common.DataType.Interfaces;

namespace MILATIA.Updater.V2.Service.Logic
{
    public class ServiceLogic : IUpdaterServiceLogic
    {
        /// <summary>
        /// Registry value that flags a running update. It is written as Update before the version
        /// comparison and set back to Idle in UpdateClient's outer finally, but only when the
        /// server's client version is at least StatesAddedVersion.
        /// </summary>
        private const string UpdaterStateKey = "UpdaterState";
        private const string UpdaterUpdateState = "Update";
        private const string UpdaterIdleState = "Idle";
        private const string StatesAddedVersion = "2.5.0.0";

        CommonLogic commonLogic;
        ServiceLogicController serviceLogicController;

        public ServiceLogic()
        {
            // Created first because the controller receives this same instance, so both use one
            // registry and web access.
            commonLogic = new CommonLogic();
            serviceLogicController = new ServiceLogicController(commonLogic);
        }

        public void CheckServiceURL(bool setProxyData)
        {
            // Read before any proxy change so it can be compared with the server's answer below.
            string currentURL = Convert.ToString(GetRegistryValue("URL", string.Empty));

            // The proxy is applied before GetUpdaterURL so that this request already goes through
            // the configured proxy.
            if (setProxyData)
            {
                string installPath = Convert.ToString(GetRegistryValue("InstallPath", string.Empty));
                ClientConfig clientConfig = commonLogic.UpdaterCommonController.GetClientConfig(installPath);
                if (clientConfig != null)
                {
                    commonLogic.WebServiceController.SetProxy(clientConfig.Proxy, clientConfig.KeepAlive, clientConfig.Expect100Continue);
                }
            }

            string remoteURL = commonLogic.WebServiceController.GetUpdaterURL();
            // Equals is ordinal and case-sensitive, so a URL differing only in letter case is
            // still written. A blank remote answer never replaces the stored URL.
            if ((!string.IsNullOrWhiteSpace(remoteURL)) && (!currentURL.Equals(remoteURL)))
            {
                commonLogic.UpdaterCommonController.SetRegistryValue("URL", remoteURL);
                // Re-initialised only after the new URL is stored, so web access picks up the
                // changed registry value.
                commonLogic.WebServiceController.InitWebAccess();
            }
        }

        public void CheckServiceVersion()
        {
            string serverServiceVersion = commonLogic.WebServiceController.GetCurrentVersion(EParameter.ServiceApplicationID);
            string currentServiceVersion = Convert.ToString(GetRegistryValue("ServiceVersion", string.Empty));

            // Plain string comparison, not version ordering: any difference, including an older
            // server version, starts the updater in ServiceUpdate mode with an empty config list.
            if(!serverServiceVersion.Equals(currentServiceVersion))
            {
                commonLogic.UpdaterCommonController.StartUpdater(new List<ClientConfig>(), EUpdaterStartType.ServiceUpdate);
            }
        }

        public bool CheckUpdaterClientRunning()
        {
            // Process names are matched without the .exe extension. Any running instance, in any
            // session, counts.
            return Process.GetProcessesByName("MILATIA.Updater.V2.Client.UI").Length > 0;
        }

        public string GetPCIdentifier()
        {
            return serviceLogicController.GetPCIdentifier();
        }

        public object GetRegistryValue(string registryItem, object defaultValue)
        {
            return commonLogic.UpdaterCommonController.GetRegistryValue(registryItem, defaultValue);
        }

        public void SetRegistryValue(string registryItem, object value)
        {
            commonLogic.UpdaterCommonController.SetRegistryValue(registryItem, value);
        }

        public void KillUpdaterClients()
        {
            foreach (var process in Process.GetProcessesByName("MILATIA.Updater.V2.Client.UI"))
            {
                process.Kill();
                // Waits for each process to end so its files are released before the backup and
                // copy steps in UpdateClient.
                process.WaitForExit();
            }
        }

        public void RestartUpdater()
        {
            string installPath = Convert.ToString(GetRegistryValue("InstallPath", string.Empty));
            ClientConfig clientConfig = commonLogic.UpdaterCommonController.GetClientConfig(installPath);
            List<string> updaterArgs = new List<string>();
            // Splits on single spaces only, so "-a  -b" gives "-a", an empty string and "-b". Each
            // piece, including empty ones, is passed on as an argument.
            foreach (string arg in clientConfig.RestartCommands.Split(new char[] { ' ' }))
            {
                updaterArgs.Add(arg);
            }
            commonLogic.UpdaterCommonController.StartUpdater(updaterArgs.ToArray(), false);
        }

        /// <summary>
        /// This method updates the updater client
        /// </summary>
        public EUpdateResult UpdateClient(bool generateConfig)
        {
            // Stays Undefined until a path assigns it. The outer finally reads it to decide
            // whether ClientVersion is written.
            EUpdateResult result = EUpdateResult.Undefined;
            string serverVersion = string.Empty;
            // Null until the server version parses. The outer finally uses null to skip resetting
            // UpdaterState when the update never got that far.
            Version serverVersionConv = null;

            try
            {
                // Prepare
                string installPath = Convert.ToString(GetRegistryValue("InstallPath", string.Empty));
                ClientConfig clientConfig = null;
                if (generateConfig)
                {
                    // A generated config sets no proxy, because it carries no proxy data.
                    clientConfig = GenerateUpdaterClientConfig();
                }
                else
                {
                    clientConfig = commonLogic.UpdaterCommonController.GetClientConfig(installPath);
                    if (clientConfig != null)
                    {
                        commonLogic.WebServiceController.SetProxy(clientConfig.Proxy, clientConfig.KeepAlive, clientConfig.Expect100Continue);
                    }
                    else
                    {
                        clientConfig = GenerateUpdaterClientConfig();
                    }
                }

                // No updater client is registered (InstallPath or ClientVersion missing).
                if (clientConfig == null)
                {
                    result = EUpdateResult.NoUpdate;
                    return result;
                }

                serverVersion = commonLogic.WebServiceController.GetCurrentVersion(clientConfig.ApplicationID);
                serverVersionConv = new Version(serverVersion);

                if(serverVersionConv >= new Version(StatesAddedVersion))
                {
                    SetRegistryValue(UpdaterStateKey, UpdaterUpdateState);
                }

                if (clientConfig.VersionNo.Equals(serverVersion))
                {
                    result = EUpdateResult.NothingToDo;
                    return result;
                }

                // Running clients are stopped only when a new version is to be installed.
                KillUpdaterClients();
                // Taken before anything is downloaded, so the catch below can call RestoreBackup
                // if a later step throws.
                commonLogic.UpdaterCommonController.BackupCurrentVersion(clientConfig.InstallPath);

                // Update
                string downloadFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                try
                {
                    string urlData = string.Empty;
                    ApplicationVersionConfig applicationVersionConfig = commonLogic.WebServiceController.GetApplicationVersionConfig(clientConfig.ApplicationID, serverVersion, out urlData);

                    // Replaces the URL returned through the out parameter above; only the active
                    // data URL is used for the download.
                    urlData = commonLogic.WebServiceController.GetActiveDataURL();
                    Dictionary<string, ChecksumInfo> policyList = commonLogic.WebServiceController.GetHashcodeFile(clientConfig.ApplicationID, serverVersion);
                    // The server's checksum list is compared with the installed files to choose
                    // which files to fetch.
                    List<FileInformation> fileNamesToDownload = commonLogic.UpdaterCommonController.GetFileNamesToDownload(clientConfig.InstallPath, policyList);

                    DataDownloadInformation dataDownloadInformation = new DataDownloadInformation() {
                        ApplicationClientConfig = clientConfig,
                        ApplicationVersionConfig = applicationVersionConfig,
                        CurrentVersion = serverVersion,
                        FilesToDownload = fileNamesToDownload,
                        Level = 1,
                        UpdaterURL = urlData,
                        DownloadDataFolderPath = Directory.CreateDirectory(downloadFolder).FullName,
                    };                    

                    // Check Disc Space
                    if (!CheckRequiredDiscSpace(dataDownloadInformation))
                    {
                        LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, new IOException("Not Enough Disk Space. Update Aborted."));
                        result = EUpdateResult.NotEnoughDiscSpace;
                        return result;
                    }

                    commonLogic.UpdaterCommonController.DownloadFiles(dataDownloadInformation);

                    // Download errors are only logged here. Whether they matter is decided at the
                    // end through UpdateState.
                    foreach (ProgressDetail progress in dataDownloadInformation.Details)
                    {
                        if (progress.FileState == EFileState.DownloadError)
                        {
                            LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, progress.Exception);
                        }
                    }

                    // A non-empty result marks files that failed to copy; with a failed download
                    // it decides between DataCorrupt and Success below.
                    List<FileInfo> toBackup = commonLogic.UpdaterCommonController.CopyFiles(dataDownloadInformation.DownloadDataFolderPath, clientConfig.InstallPath, dataDownloadInformation);

                    if (toBackup.Count > 0)
                    {
                        foreach (ProgressDetail progress in dataDownloadInformation.Details)
                        {
                            if (progress.FileState == EFileState.CopyError)
                            {
                                LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, progress.Exception);
                            }
                        }
                    }

                    // Each entry is resolved against InstallPath. Example: InstallPath "C:\App"
                    // with entry "..\Other\a.dll" resolves to "C:\Other\a.dll", which is outside
                    // the folder and is skipped. Missing files are skipped too.
                    foreach (string deleteFile in applicationVersionConfig.FilesToDelete)
                    {
                        string deleteFilePath = Path.Combine(clientConfig.InstallPath, deleteFile);
                        if (IsInsideFolder(clientConfig.InstallPath, deleteFilePath) && File.Exists(deleteFilePath))
                        {
                            File.Delete(deleteFilePath);
                        }
                    }
                        
                    // The new version is recorded in the client config even when some downloads
                    // or copies failed, before the DataCorrupt result is returned.
                    clientConfig.VersionNo = serverVersion;
                    commonLogic.UpdaterCommonController.SaveClientConfig(clientConfig, clientConfig.InstallPath);
                    // Runs only after the config is saved, whether or not downloads and copies
                    // failed.
                    commonLogic.UpdaterCommonController.CompressBackup(clientConfig.InstallPath);
                    
                    // Either a file that failed to copy or a failed download gives DataCorrupt.
                    // Only a run with neither counts as Success, which alone leads to
                    // ClientVersion being written.
                    if(toBackup.Count != 0 || dataDownloadInformation.UpdateState == EUpdateState.DownloadFailed)
                    {
                        result = EUpdateResult.DataCorrupt;
                        return result;
                    }
                    else
                    {
                        result = EUpdateResult.Success;
                        return result;
                    }
                }
                catch (Exception exc)
                {
                    try
                    {
                        // Restore errors are logged separately so that they do not replace the
                        // original exception, which is rethrown below.
                        commonLogic.UpdaterCommonController.RestoreBackup(clientConfig.InstallPath);
                    }
                    catch (Exception exc_Restore)
                    {
                        LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, exc_Restore);
                    }
                    LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, exc);
                    // A bare throw keeps the original stack trace. A WebServiceException rethrown
                    // here is caught by the outer handler and turned into WebServiceError; other
                    // exceptions leave the method after the outer finally runs.
                    throw;
                }
                finally
                {
                    // The download folder goes whatever the result.
                    if (Directory.Exists(downloadFolder))
                    {
                        // Recursive delete, so partially downloaded files go as well.
                        Directory.Delete(downloadFolder, true);
                    }
                }
            }
            catch (WebServiceCommon.Exceptions.WebServiceException wsexc)
            {
                LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, wsexc);
                result = EUpdateResult.WebServiceError;
                return result;
            }
            finally
            {
                // Mirrors the condition that set Update, so a state is reset only where it was
                // set. This includes the NothingToDo and NotEnoughDiscSpace returns.
                if (serverVersionConv != null && serverVersionConv >= new Version(StatesAddedVersion))
                {
                    SetRegistryValue(UpdaterStateKey, UpdaterIdleState);
                }

                if(result == EUpdateResult.Success)
                {
                    try
                    {
                        // ClientVersion is what GenerateUpdaterClientConfig reads as VersionNo. A
                        // failure here is logged rather than thrown, so it cannot replace the
                        // returned Success.
                        commonLogic.UpdaterCommonController.SetRegistryValue("ClientVersion", serverVersion);
                    }
                    catch (Exception exc_regVersion)
                    {
                        LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, exc_regVersion);
                    }
                }
            }     
        }

        /// <summary>
        /// This method generates the client config for the updater client
        /// 
        /// Only use in an emergency.
        /// </summary>
        private ClientConfig GenerateUpdaterClientConfig()
        {
            // Emergency config: returns null when the ID, InstallPath or ClientVersion is blank.
            string updaterClientGuid = EParameter.ClientApplicationID;
            // All three values come from the registry or constants, so this path works even when
            // no config file can be read from InstallPath.
            string installPath = Convert.ToString(GetRegistryValue("InstallPath", string.Empty));
            string clientVersion = Convert.ToString(GetRegistryValue("ClientVersion", string.Empty));

            if (string.IsNullOrWhiteSpace(updaterClientGuid) || string.IsNullOrWhiteSpace(installPath) || string.IsNullOrWhiteSpace(clientVersion))
            {
                return null;
            }

            ClientConfig clientConfig = new MILATIA.Updater.V2.Access.DataTypes.ClientConfig() {
                ApplicationID = updaterClientGuid,
                ChildClients = new List<ClientConfig>(),
                InstallPath = installPath,
                VersionNo = clientVersion,
                ShutdownApplications = new List<string>()
            };

            // Saved at once so that later GetClientConfig calls for InstallPath can find it.
            commonLogic.UpdaterCommonController.SaveClientConfig(clientConfig, clientConfig.InstallPath);

            return clientConfig;
        }

        private static bool IsInsideFolder(string basePath, string path)
        {
            // An empty base means the current directory. The trailing separator keeps a sibling
            // such as "C:\App2\x" from matching the base "C:\App".
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // Case-insensitive, because Windows paths ignore case.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private bool CheckRequiredDiscSpace(DataDownloadInformation dataDownloadInformation)
        {
            foreach (KeyValuePair<string, long> entry in CalculateRequiredDiscSpace(dataDownloadInformation))
            {
                DriveInfo drive = new DriveInfo(entry.Key);
                // Needs strictly more free space than required: equal amounts fail. Any single
                // drive that falls short rejects the whole update.
                if (drive.AvailableFreeSpace <= entry.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sums required bytes per drive root name such as "C:\". A container config adds nothing
        /// itself and only collects its children's needs.
        /// </summary>
        private Dictionary<string, long> CalculateRequiredDiscSpace(DataDownloadInformation dataDownloadInformation)
        {
            Dictionary<string, long> requiredSpace = new Dictionary<string, long>();

            if (!dataDownloadInformation.ApplicationClientConfig.ContainerConfig)
            {
                long requiredParentSpace = dataDownloadInformation.ApplicationVersionConfig.PackageSize;
                DriveInfo destDrive = new DriveInfo(dataDownloadInformation.ApplicationClientConfig.InstallPath);
                requiredSpace.Add(destDrive.RootDirectory.Name, requiredParentSpace);
            }

            if (dataDownloadInformation.ChildDataDownloadInformations != null)
            {
                // Recurses into each child and merges by drive. Example: parent needs 100 on
                // "C:\", one child 50 on "C:\" and one 30 on "D:\", giving {"C:\": 150, "D:\":
                // 30}.
                foreach (DataDownloadInformation child in dataDownloadInformation.ChildDataDownloadInformations.Values)
                {
                    foreach (KeyValuePair<string, long> entry in CalculateRequiredDiscSpace(child))
                    {
                        long requiredSpaceTmp;
                        if (requiredSpace.TryGetValue(entry.Key, out requiredSpaceTmp))
                        {
                            requiredSpaceTmp += entry.Value;
                            requiredSpace[entry.Key] = requiredSpaceTmp;
                        }
                        else
                        {
                            requiredSpace.Add(entry.Key, entry.Value);
                        }
                    }
                }
            }

            return requiredSpace;
        }
    }
}
