namespace MILATIA.Updater.V2.Common.Logic.Controller
{
    using MILATIA.Cryptography;
    using MILATIA.Serialization;
    using MILATIA.Updater.V2.Access.Constants;
    using MILATIA.Updater.V2.Access.DataTypes;
    using MILATIA.Updater.V2.Access.Logic;
    using MILATIA.Updater.V2.Common.DataType;
    using MILATIA.Updater.V2.Common.DataType.Constants;
    using MILATIA.Updater.V2.Common.DataType.Web;
    using MILATIA.Updater.V2.Common.Helper;
    using MILATIA.Updater.V2.Common.Logic.Helpers;
    using MILATIA.Web;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Core of an update: the registry values under the updater's key, the client configs, the
    /// backup of an install folder, and the download, unzip and copy of a version's files.
    /// </summary>
    public class UpdaterCommonController
    {
        #region Local.Variables

        private const string ConfigFileName = "config.xml";

        private readonly AccessLogic accessLogic;

        private readonly CommonHelperLogic helperLogic;

        private CommonLogic logic;

        #endregion Local.Variables

        #region Constructur.Destructor

        public UpdaterCommonController(CommonLogic logic)
        {
            this.logic = logic;
            this.accessLogic = new AccessLogic();
            this.helperLogic = new CommonHelperLogic();
        }

        #endregion Constructur.Destructor

        #region Public.Methods

        #region Registry

        public object GetRegistryValue(string registryItem, object defaultValue)
        {
            return RegistryHelper.GetRegistryValue(registryItem, defaultValue);
        }

        public void SetRegistryValue(string registryItem, object value)
        {
            RegistryHelper.SetRegistryValue(registryItem, value);
        }

        #endregion Registry

        #region Client.Configs

        /// <summary>
        /// Reads the config.xml in the folder and, from the folders it lists, its children. Returns
        /// null when the folder holds no config.
        /// </summary>
        public ClientConfig GetClientConfig(string configPath)
        {
            string configFile = Path.Combine(configPath, ConfigFileName);
            if (!File.Exists(configFile))
            {
                return null;
            }

            ClientConfig clientConfig = XmlSerializer.DeserializeFromFile<ClientConfig>(configFile);
            clientConfig.ChildClients = new List<ClientConfig>();

            if (clientConfig.ChildClientsPaths != null)
            {
                foreach (string childConfigPath in clientConfig.ChildClientsPaths)
                {
                    ClientConfig childConfig = this.GetClientConfig(childConfigPath);
                    if (childConfig != null)
                    {
                        clientConfig.ChildClients.Add(childConfig);
                    }
                }
            }

            return clientConfig;
        }

        /// <summary>
        /// Writes the config.xml into the folder as the AccessController does, each child into its
        /// own folder.
        /// </summary>
        public void SaveClientConfig(ClientConfig clientConfig, string configPath)
        {
            this.accessLogic.SaveClientConfig(clientConfig, configPath);
        }

        #endregion Client.Configs

        #region Updater

        public Process StartUpdater(string[] args, bool waitForExit)
        {
            return this.accessLogic.StartUpdater(args, waitForExit);
        }

        public Process StartUpdater(List<ClientConfig> clientConfigs, EUpdaterStartType updaterStartType)
        {
            return this.accessLogic.StartUpdater(clientConfigs, updaterStartType);
        }

        #endregion Updater

        #region Backup

        /// <summary>
        /// Copies the install folder into its backup folder, replacing an earlier backup that was not
        /// compressed.
        /// </summary>
        public void BackupCurrentVersion(string installPath)
        {
            string backupPath = GetBackupPath(installPath);
            if (Directory.Exists(backupPath))
            {
                Directory.Delete(backupPath, true);
            }

            Directory.CreateDirectory(backupPath);

            if (Directory.Exists(installPath))
            {
                this.CopyFolder(installPath, backupPath);
            }
        }

        /// <summary>
        /// Removes the install folder's files that the backup does not hold and copies the backed up
        /// files back into it. Returns false when there is no backup or a file could not be written.
        /// </summary>
        public bool RestoreBackup(string installPath)
        {
            string backupPath = GetBackupPath(installPath);
            if (!Directory.Exists(backupPath))
            {
                return false;
            }

            try
            {
                string installFolder = GetFolderPath(installPath);
                if (Directory.Exists(installFolder))
                {
                    foreach (string installFile in this.helperLogic.FileInfoController.GetAllFiles(installFolder)
                        .Where(x => !File.Exists(Path.Combine(backupPath, this.helperLogic.FileInfoController.TrimPathFromDirectory(x, installFolder)))))
                    {
                        File.Delete(installFile);
                    }
                }

                this.CopyFolder(backupPath, installPath);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Zips the backup folder into the backup root (named after the folder, numbered when that
        /// name is taken) and removes the folder.
        /// </summary>
        public void CompressBackup(string installPath)
        {
            string backupPath = GetBackupPath(installPath);
            if (!Directory.Exists(backupPath))
            {
                return;
            }

            this.helperLogic.ZipController.ZipBackupFolder(backupPath, GetBackupRoot());
            Directory.Delete(backupPath, true);
        }

        #endregion Backup

        #region Files

        /// <summary>
        /// The files of the server's checksum list that are missing in the install folder or differ
        /// from it.
        /// </summary>
        public List<FileInformation> GetFileNamesToDownload(string installPath, Dictionary<string, ChecksumInfo> checksums)
        {
            List<FileInformation> filesToDownload = new List<FileInformation>();
            if (checksums == null)
            {
                return filesToDownload;
            }

            foreach (ChecksumInfo checksumInfo in checksums.Values)
            {
                string localFile = Path.Combine(installPath, checksumInfo.DataPath);
                if (!File.Exists(localFile) || !string.Equals(GetChecksum(localFile), checksumInfo.Checksum, StringComparison.OrdinalIgnoreCase))
                {
                    filesToDownload.Add(new FileInformation()
                    {
                        Checksum = checksumInfo.Checksum,
                        FileName = checksumInfo.DataPath
                    });
                }
            }

            return filesToDownload;
        }

        /// <summary>
        /// Downloads each file's archive from the data URL (data URL/application id/version/path.zip)
        /// and unzips them into DownloadDataFolderPath. A failure is reported in the file's detail
        /// and as <see cref="EUpdateState.DownloadFailed"/>.
        /// </summary>
        public void DownloadFiles(DataDownloadInformation dataDownloadInformation)
        {
            ClientConfig clientConfig = dataDownloadInformation.ApplicationClientConfig;
            string zipFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(zipFolder);

            try
            {
                foreach (FileInformation fileInformation in dataDownloadInformation.FilesToDownload)
                {
                    string address = GetDataAddress(dataDownloadInformation, fileInformation.FileName);
                    HttpDownloadData downloadData = MILATIAWebClient.Download(new HttpDownloadRequest()
                    {
                        Address = address,
                        DownloadFileName = this.helperLogic.FileInfoController.GetPath(zipFolder, fileInformation.FileName + ".zip"),
                        Expect100Continue = clientConfig.Expect100Continue,
                        KeepAlive = clientConfig.KeepAlive,
                        Proxy = clientConfig.Proxy?.UseProxy == true ? clientConfig.Proxy.GetProxy(address) : WebRequest.DefaultWebProxy
                    });

                    ProgressDetail detail = new ProgressDetail()
                    {
                        FileName = fileInformation.FileName,
                        FileState = EFileState.Downloaded,
                        State = EState.InProgress
                    };

                    if (downloadData.WebException != null)
                    {
                        SetFailed(detail, EFileState.DownloadError, EState.Error, downloadData.WebException);
                        dataDownloadInformation.UpdateState = EUpdateState.DownloadFailed;
                    }

                    dataDownloadInformation.Details.Add(detail);
                }

                if (dataDownloadInformation.UpdateState == EUpdateState.DownloadFailed)
                {
                    return;
                }

                dataDownloadInformation.UpdateState = EUpdateState.Unzipping;
                try
                {
                    this.helperLogic.ZipController.UnzipUpdateFiles(zipFolder, dataDownloadInformation.DownloadDataFolderPath, null);
                }
                catch (Exception ex)
                {
                    foreach (ProgressDetail detail in dataDownloadInformation.Details)
                    {
                        SetFailed(detail, EFileState.DownloadError, EState.Error, ex);
                    }

                    dataDownloadInformation.UpdateState = EUpdateState.DownloadFailed;
                }
            }
            finally
            {
                Directory.Delete(zipFolder, true);
            }
        }

        /// <summary>
        /// Copies every file of the source folder into the same place under the target folder. A file
        /// that cannot be written is left as it was, marked in its detail and returned.
        /// </summary>
        public List<FileInfo> CopyFiles(string sourcePath, string targetPath, DataDownloadInformation dataDownloadInformation)
        {
            List<FileInfo> failedFiles = new List<FileInfo>();
            string sourceFolder = GetFolderPath(sourcePath);

            foreach (string sourceFile in this.helperLogic.FileInfoController.GetAllFiles(sourceFolder))
            {
                string fileName = this.helperLogic.FileInfoController.TrimPathFromDirectory(sourceFile, sourceFolder);
                ProgressDetail detail = dataDownloadInformation.Details.FirstOrDefault(x => x.FileName == fileName);
                if (detail == null)
                {
                    detail = new ProgressDetail() { FileName = fileName };
                    dataDownloadInformation.Details.Add(detail);
                }

                try
                {
                    File.Copy(sourceFile, this.helperLogic.FileInfoController.GetPath(targetPath, fileName), true);
                    detail.FileState = EFileState.Copied;
                    detail.State = EState.Finished;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    SetFailed(detail, EFileState.CopyError, EState.Warning, ex);
                    failedFiles.Add(new FileInfo(sourceFile));
                }
            }

            return failedFiles;
        }

        #endregion Files

        #endregion Public.Methods

        #region Private.Methods

        /// <summary>
        /// Backups lie under the updater's folder in the roaming profile, one folder per install
        /// folder: its name and a hash of its full path, which keeps two folders of one name apart.
        /// </summary>
        private static string GetBackupPath(string installPath)
        {
            string installFolder = GetFolderPath(installPath);
            string hash = Hashing<SHA1Managed>.ComputeHashAsString(Encoding.UTF8.GetBytes(installFolder.ToUpperInvariant())).Substring(0, 8);

            string name = Path.GetFileName(installFolder);
            return Path.Combine(GetBackupRoot(), string.IsNullOrEmpty(name) ? hash : name + "_" + hash);
        }

        private static string GetBackupRoot()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MILATIA GmbH", "Updater", "Backup");
        }

        /// <summary>
        /// SHA-256 of the file as upper-case hex, the form of the server's checksum list.
        /// </summary>
        private static string GetChecksum(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                return Hashing<SHA256Managed>.ComputeHashAsString(stream);
            }
        }

        private static string GetDataAddress(DataDownloadInformation dataDownloadInformation, string fileName)
        {
            IEnumerable<string> segments = new[] { dataDownloadInformation.ApplicationClientConfig.ApplicationID, dataDownloadInformation.CurrentVersion }
                .Concat(fileName.Split('\\', '/'))
                .Select(Uri.EscapeDataString);

            return dataDownloadInformation.UpdaterURL.TrimEnd('/') + "/" + string.Join("/", segments) + ".zip";
        }

        /// <summary>
        /// Full path without a trailing separator, as the file helpers trim it from the file paths.
        /// </summary>
        private static string GetFolderPath(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private static void SetFailed(ProgressDetail detail, EFileState fileState, EState state, Exception exception)
        {
            detail.FileState = fileState;
            detail.State = state;
            detail.Exception = exception;
        }

        private void CopyFolder(string sourcePath, string targetPath)
        {
            string sourceFolder = GetFolderPath(sourcePath);
            foreach (string sourceFile in this.helperLogic.FileInfoController.GetAllFiles(sourceFolder))
            {
                string fileName = this.helperLogic.FileInfoController.TrimPathFromDirectory(sourceFile, sourceFolder);
                File.Copy(sourceFile, this.helperLogic.FileInfoController.GetPath(targetPath, fileName), true);
            }
        }

        #endregion Private.Methods
    }
}
