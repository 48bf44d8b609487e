using System;
using System.IO;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Core.Tests;
using MILATIA.Updater.V2.ThirdPartySoftware;
using MILATIA.Updater.V2.ThirdPartySoftware.Interfaces;
using Xunit;

namespace MILATIA.Updater.V2.Client.Tests
{
    public class ThirdPartyApplicationsTests
    {
        [Theory]
        [InlineData("87864F9FD75F41828E5F73D3D145AD88", @"SOFTWARE\Microsoft\Office\14.0\Access Connectivity Engine\InstallRoot", "Path", true)]
        [InlineData("5E00B29DBEF34E83A517B8F4844B2010", @"SOFTWARE\Microsoft\Office\14.0\Access Connectivity Engine\InstallRoot", "Path", false)]
        [InlineData("A6B8FC49468C4303AFC5F647AB5E12B4", @"SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x64\sharedfx\Microsoft.NETCore.App", "6.0.8", true)]
        [InlineData("6CBFCD1EAFDE47E98DCAE0BDC4785B73", @"SOFTWARE\dotnet\Setup\InstalledVersions\x86\sdk", "6.0.8", false)]
        [InlineData("B7C89E3189334C0A81A783EEAC1AD34B", @"SOFTWARE\MILATIA GmbH\APOLLO.ServiceFramework", "Installpath", true)]
        [InlineData("118C54A65F3C4BB8A5CA3E560FF37B7C", @"SOFTWARE\MILATIA GmbH\APOLLO.ServiceFramework", "Installpath", false)]
        public void Requirements_AreMetWhenNotInstalledAndTheArchitectureFits(string id, string keyPath, string valueName, bool x64)
        {
            // The Env holds the updater's registry for this test, as the key lies beside it.
            using (new Env())
            {
                IThirdPartyApplication application = ThirdPartyApplications.GetThirdPartyApplication(id);

                Assert.False(application.IsAlreadyInstalled());
                // Rows with x64 true meet their requirements only on a 64-bit OS, and the others
                // only on a 32-bit one.
                Assert.Equal(x64 == Environment.Is64BitOperatingSystem, ThirdPartyApplications.DoesThirdPartyApplicationMeetRequirements(id));

                // The value exists under HKLM only for this block; it is then removed together
                // with any keys made for it.
                using (new Helpers.RegistryValue(keyPath, valueName, "x"))
                {
                    Assert.True(application.IsAlreadyInstalled());
                    // Once installed, the application no longer meets its requirements, whatever
                    // the architecture.
                    Assert.False(ThirdPartyApplications.DoesThirdPartyApplicationMeetRequirements(id));
                }
            }
        }

        [Theory]
        [InlineData("A6B8FC49468C4303AFC5F647AB5E12B4", "setup.exe", "/install /quiet", 0, "/install|/quiet")]
        [InlineData("5E00B29DBEF34E83A517B8F4844B2010", "setup.exe", "", 0, "/quiet|/passive|/norestart")]
        [InlineData("B7C89E3189334C0A81A783EEAC1AD34B", "setup.msi", "/ignored", 1603, "/i|{0}|/quiet|/qn|/norestart")]
        public void Install_RunsTheDownloadedSetupWithItsCommandLine_AndFailsWithIt(string id, string setupName, string commandLine, int exitCode, string expectedArgs)
        {
            string folder = Path.Combine(Path.GetTempPath(), "third-party-" + Guid.NewGuid().ToString("N"));
            string argsFile = Path.Combine(folder, "args.txt");
            string setup = Path.Combine(folder, "download", setupName);
            Directory.CreateDirectory(Path.GetDirectoryName(setup));
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                // The service framework's package is installed by msiexec, found on the PATH.
                Env.Script(Path.Combine(folder, "msiexec"), "IFS='|'; echo \"$*\" >> \"" + argsFile + "\"; exit " + exitCode);
                // With the folder first on PATH, the script is the msiexec that gets found. The
                // script joins its arguments with | through IFS and exits with the row's code.
                Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
                if (setupName == "setup.exe")
                {
                    // The exe rows use a compiled managed setup that logs its arguments in the
                    // same |-joined form.
                    Helpers.Setup(setup, argsFile, exitCode);
                }
                else
                {
                    // An msi is only handed to msiexec, never run itself, so any content will do.
                    File.WriteAllText(setup, "package");
                }

                // Install is given only the command line, the download folder and the setup's file
                // name.
                DataDownloadInformation information = new DataDownloadInformation
                {
                    ApplicationVersionConfig = new ApplicationVersionConfig { CommandLine = commandLine },
                    DownloadDataFolderPath = Path.GetDirectoryName(setup),
                    FilesToDownload = { new FileInformation { FileName = setupName } }
                };
                Action install = () => ThirdPartyApplications.GetThirdPartyApplication(id).Install(information);

                if (exitCode == 0)
                {
                    install();
                    // A successful install deletes the downloaded setup.
                    Assert.False(File.Exists(setup));
                }
                else
                {
                    // msiexec's exit code 1603 must surface as an InvalidOperationException.
                    Assert.Throws<InvalidOperationException>(install);
                }

                // Exactly one run is logged, and {0} in the msi row becomes the setup path. That
                // row's "/ignored" command line does not appear. The second row's empty command
                // line falls back to "/quiet|/passive|/norestart".
                Assert.Equal(new[] { string.Format(expectedArgs, setup) }, File.ReadAllLines(argsFile));
            }
            finally
            {
                // PATH is restored even when an assertion fails, because the process-wide change
                // would otherwise reach later tests.
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(folder, true);
            }
        }
    }
}
