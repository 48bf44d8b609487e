using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;

using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.ThirdPartySoftware.Enums;

using Microsoft.Win32;

namespace MILATIA.Updater.V2.ThirdPartySoftware.Software
{
    /// <summary>
    /// Installed as an MSI package through msiexec. The version is read from the service executable
    /// found through the install path in the registry.
    /// </summary>
    [ThirdPartyApplicationMetadata(Guid = "B7C89E3189334C0A81A783EEAC1AD34B", Name = "Service Framework Setup x64", Architecture = EThirdPartyApplicationArchitecture.X64, Type = EThirdPartyApplicationType.Package)]
    public class ServiceFrameworkSetupX64 : ThirdPartyApplication
    {
        /// <summary>
        /// Returns an empty string when the key, the install path or the executable is missing, or
        /// when any step throws.
        /// </summary>
        public override string InstalledVersion
        {
            get
            {
                RegistryKey registryKey = null;
                try
                {
                    //initialize key
                    registryKey = Registry.LocalMachine.OpenSubKey(
                      @"SOFTWARE\MILATIA GmbH\APOLLO.ServiceFramework",
                      RegistryKeyPermissionCheck.ReadSubTree,
                      RegistryRights.ExecuteKey);
                    //retrieve install root path
                    string installRootPath = registryKey?
                      .GetValue("Installpath", string.Empty)
                      .ToString();
                    // A missing key or missing value both end up here, because GetValue falls back
                    // to an empty string.
                    if (string.IsNullOrWhiteSpace(installRootPath))
                        return string.Empty;

                    //join dll to application path
                    string locPath = Path.Combine(installRootPath, "APOLLO.ServiceFramework.Service.exe");
                    //check if file exists
                    return !File.Exists(locPath) ? string.Empty : FileVersionInfo.GetVersionInfo(locPath).ProductVersion;
                }
                catch (Exception)
                {
                    //something went wrong
                }
                finally
                {
                    // The key is closed on every path, including the early returns inside the try.
                    registryKey?.Close();
                }

                return string.Empty;
            }
        }

        public override void Install(DataDownloadInformation dataDownloadInformation)
        {
            string localPath = Path.Combine(dataDownloadInformation.DownloadDataFolderPath, dataDownloadInformation.FilesToDownload.First().FileName);
            if (!File.Exists(localPath))
            {
                return;
            }

            // The package path is quoted so msiexec accepts folders that contain spaces.
            string parameters = "/i \"" + localPath + "\" /quiet /qn /norestart";

            var process = new ProcessStartInfo
            {
                Arguments = parameters,
                FileName = "msiexec",
                CreateNoWindow = true
            };

            //execute msiexec file in background mode
            RunSetup(process);
            // The package is deleted once RunSetup returns, whatever msiexec reported.
            File.Delete(localPath);
        }

        /// <summary>
        /// Only the key's existence is checked, so this can return true while InstalledVersion is
        /// empty because the executable is gone.
        /// </summary>
        public override bool IsAlreadyInstalled()
        {
            RegistryKey registryKey = null;
            try
            {
                //initialize key
                registryKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\MILATIA GmbH\APOLLO.ServiceFramework",
                    RegistryKeyPermissionCheck.ReadSubTree,
                    RegistryRights.ExecuteKey);

                // ExecuteKey opens the key read-only, so a missing key gives null here rather than
                // an exception.
                return registryKey != null;
            }
            catch (Exception)
            {
                //something went wrong
            }
            finally
            {
                registryKey?.Close();
            }

            return false;
        }
    }
}
