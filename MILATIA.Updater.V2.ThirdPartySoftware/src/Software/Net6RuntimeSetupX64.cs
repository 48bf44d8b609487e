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
    [ThirdPartyApplicationMetadata(Guid = "A6B8FC49468C4303AFC5F647AB5E12B4", Name = ".Net6.Runtime.X64", Type = EThirdPartyApplicationType.Package, Architecture = EThirdPartyApplicationArchitecture.X64)]
    public class Net6RuntimeSetupX64 : ThirdPartyApplication
    {
        public override string InstalledVersion
        {
            get
            {
                string version = string.Empty;
                try
                {
                    //initialize key
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x64\sharedfx\Microsoft.NETCore.App"))
                    {
                        version = key?.GetValueNames()?.FirstOrDefault(x => x.StartsWith("6.0.8"));
                    }

                    if (string.IsNullOrEmpty(version))
                    {
                        //initialize key
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x64\sdk"))
                        {
                            version = key?.GetValueNames()?.FirstOrDefault(x => x.StartsWith("6.0.8"));
                        }
                    }
                }
                catch
                {
                    //something went wrong
                }

                return version;
            }
        }

        public override void Install(DataDownloadInformation dataDownloadInformation)
        {
            string localPath = Path.Combine(dataDownloadInformation.DownloadDataFolderPath, dataDownloadInformation.FilesToDownload.First().FileName);
            if (!File.Exists(localPath))
            {
                return;
            }

            string parameters = string.IsNullOrWhiteSpace(dataDownloadInformation.ApplicationVersionConfig.CommandLine) ? "/quiet /passive /norestart" : dataDownloadInformation.ApplicationVersionConfig.CommandLine;

            var process = new ProcessStartInfo
            {
                Arguments = parameters,
                FileName = localPath,
                CreateNoWindow = true
            };

            //execute setup file in background mode
            RunSetup(process);
            File.Delete(localPath);
        }

        public override bool IsAlreadyInstalled()
        {
            return !string.IsNullOrEmpty(this.InstalledVersion);
        }
    }
}
