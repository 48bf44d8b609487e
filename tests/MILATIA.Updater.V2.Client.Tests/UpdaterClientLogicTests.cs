/*
 * Drives the updater client logic end to end against a local test server, temp folders and
 * registry values that an Env sets up, with helpers for building configs and checking cleanup. The
 * Update facts cover a full install with a deletion list and a backup, no newer version or too
 * little disk space, a server that goes away, and a corrupt package that forces restoring a client
 * already updated. Other facts cover background preparation followed by install, the self-update
 * and service-update checks, shutting down running instances and restarting applications. They
 * start real processes with /bin tools and shell scripts, so they need a Unix host.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading.Tasks;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Client.Logic;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.Core.Tests;
using Microsoft.Win32;
using Xunit;
using static MILATIA.Updater.V2.Client.Tests.Helpers;

namespace MILATIA.Updater.V2.Client.Tests
{
    public class UpdaterClientLogicTests
    {
        [Fact]
        public void Update_CopiesTheNewVersion_DeletesListedFilesInside_AndCompressesTheBackup()
        {
            using (Env env = new Env())
            {
                // The installed version is also published, with no files and no config.
                env.AddVersion("Shell", "1.0.0.0", null);
                env.AddVersion("Shell", "2.0.0.0", "<ApplicationVersionConfig><FilesToDelete><string>old.txt</string><string>../outside.txt</string></FilesToDelete></ApplicationVersionConfig>",
                    "a.txt", "new", Path.Combine("bin", "b.dll"), "b");
                // The install folder is apps/shell, so ../outside.txt resolved from it names
                // apps/outside.txt, which the next line creates.
                string installPath = env.Folder(Path.Combine("apps", "shell"), "a.txt", "old", "old.txt", "old");
                env.Folder("apps", "outside.txt", "stays");
                UpdaterClientLogic logic = new UpdaterClientLogic();
                DataDownloadInformation collected = null;
                logic.DownloadInformationsCollectedEvent += (sender, e) => collected = e.DataDownloadInformation;

                Assert.Equal(EUpdateResult.Successful, logic.Update(Container(Config("Shell", "1.0.0.0", installPath))));

                Assert.Equal("new", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(installPath, "bin", "b.dll")));
                // old.txt is listed and lies inside the install folder, so it is gone. The entry
                // that climbs out of the folder leaves apps/outside.txt in place.
                Assert.False(File.Exists(Path.Combine(installPath, "old.txt")));
                Assert.True(File.Exists(Path.Combine(env.Root, "apps", "outside.txt")));
                // The collected tree holds each client under its application ID, below the
                // container's top entry.
                DataDownloadInformation shell = collected.ChildDataDownloadInformations["Shell"];
                Assert.Equal("2.0.0.0", shell.CurrentVersion);
                // UpdaterURL is expected to be the server's base address followed by data.
                Assert.Equal(env.Server.BaseUrl + "data", shell.UpdaterURL);
                Assert.Equal(EUpdateState.Completed, shell.UpdateState);
                // Exactly one backup archive, named after the install folder (shell) plus a
                // suffix, is expected in the Backup folder under the test's AppData.
                Assert.Single(Directory.GetFiles(Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "Backup"), "shell_*.zip"));
                // Downloads are expected to be removed after success, just as after the failures
                // tested below.
                AssertDownloadsRemoved(collected);
            }
        }

        [Theory]
        [InlineData("1.0.0.0", "<ApplicationVersionConfig />", EUpdateResult.NoUpdateAvailable)]
        [InlineData("2.0.0.0", "<ApplicationVersionConfig><PackageSize>9000000000000000000</PackageSize></ApplicationVersionConfig>", EUpdateResult.NotEnoughDiscSpace)]
        public void Update_WithNothingNewerOrTooLittleSpace_LeavesTheClientAlone(string serverVersion, string configXml, EUpdateResult expected)
        {
            using (Env env = new Env())
            {
                env.AddVersion("Shell", serverVersion, configXml, "a.txt", "new");
                string installPath = env.Folder("shell", "a.txt", "old");
                UpdaterClientLogic logic = new UpdaterClientLogic();
                DataDownloadInformation collected = null;
                logic.DownloadInformationsCollectedEvent += (sender, e) => collected = e.DataDownloadInformation;

                Assert.Equal(expected, logic.Update(Container(Config("Shell", "1.0.0.0", installPath))));

                // Neither case touches the installed file or creates a backup folder.
                Assert.Equal("old", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                Assert.False(Directory.Exists(Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "Backup")));
                // The download information event fires only once a newer version is found, so
                // collected stays null in the first case and is set in the disk-space case.
                Assert.Equal(expected == EUpdateResult.NoUpdateAvailable, collected == null);
                if (collected != null)
                {
                    AssertDownloadsRemoved(collected);
                }
            }
        }

        [Fact]
        public void Update_WhenTheServerGoesAwayAfterTheVersionCheck_IsANetworkError()
        {
            using (Env env = new Env())
            {
                env.AddVersion("Shell", "2.0.0.0", null, "a.txt", "new");
                string installPath = env.Folder("shell", "a.txt", "old");
                UpdaterClientLogic logic = new UpdaterClientLogic();
                DataDownloadInformation collected = null;
                logic.DownloadInformationsCollectedEvent += (sender, e) =>
                {
                    collected = e.DataDownloadInformation;
                    env.Server.Dispose();
                };

                // The failed fetch is expected to be reported as NetworkError, and the install
                // keeps its old file.
                Assert.Equal(EUpdateResult.NetworkError, logic.Update(Container(Config("Shell", "1.0.0.0", installPath))));

                Assert.Equal("old", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                // collected is always set here, because the same handler that stops the server
                // also stores it.
                AssertDownloadsRemoved(collected);
            }
        }

        [Fact]
        public void Update_WithACorruptDownload_RestoresTheClientsAlreadyUpdated()
        {
            using (Env env = new Env())
            {
                // Two clients are updated in one container run; the second one's package is spoilt
                // below.
                env.AddVersion("First", "2.0.0.0", null, "a.txt", "new");
                env.AddVersion("CorruptSecond", "2.0.0.0", null, "b.txt", "new");
                string first = env.Folder("first", "a.txt", "old");
                string second = env.Folder("second", "b.txt", "old");
                // The server packs the version on this first request; its archive is then spoilt.
                new CommonLogic().WebServiceController.GetHashcodeFile("CorruptSecond", "2.0.0.0");
                foreach (string archive in Directory.GetFiles(Path.Combine(Path.GetTempPath(), "StandInServer"), "b.txt.zip", SearchOption.AllDirectories)
                    .Where(x => x.Contains(Path.Combine("CorruptSecond", "2.0.0.0"))))
                {
                    File.WriteAllText(archive, "not a zip");
                }

                UpdaterClientLogic logic = new UpdaterClientLogic();
                DataDownloadInformation collected = null;
                logic.DownloadInformationsCollectedEvent += (sender, e) => collected = e.DataDownloadInformation;

                // The configs are listed First, then CorruptSecond, and the run is expected to
                // report InternalError once the corrupt package fails.
                Assert.Equal(EUpdateResult.InternalError, logic.Update(Container(Config("First", "1.0.0.0", first), Config("CorruptSecond", "1.0.0.0", second))));

                // First reached Completed, yet its file reads old again below, so the failure is
                // expected to roll back clients that were already updated.
                Assert.Equal(EUpdateState.Completed, collected.ChildDataDownloadInformations["First"].UpdateState);
                Assert.Equal(EUpdateState.DownloadFailed, collected.ChildDataDownloadInformations["CorruptSecond"].UpdateState);
                Assert.Equal("old", File.ReadAllText(Path.Combine(first, "a.txt")));
                Assert.Equal("old", File.ReadAllText(Path.Combine(second, "b.txt")));
                AssertDownloadsRemoved(collected);
            }
        }

        [Fact]
        public void PrepareUpdateAsync_DownloadsInTheBackground_ThenUpdateInstallsThePreparedFiles()
        {
            using (Env env = new Env())
            {
                env.AddVersion("Shell", "2.0.0.0", null, "a.txt", "new");
                string installPath = env.Folder("shell", "a.txt", "old");
                UpdaterClientLogic logic = new UpdaterClientLogic();
                // The completion event hands the prepared download information to the test thread
                // through this source.
                TaskCompletionSource<DataDownloadInformation> prepared = new TaskCompletionSource<DataDownloadInformation>();
                logic.PrepareUpdateCompletedEvent += (sender, e) => prepared.SetResult(e.DataDownloadInformation);

                // PrepareUpdateAsync returns NoUpdate at once and finishes in the background; the
                // wait allows up to 30000 ms.
                Assert.Equal(EUpdateResult.NoUpdate, logic.PrepareUpdateAsync(Config("Shell", "1.0.0.0", installPath)));
                Assert.True(prepared.Task.Wait(30000));
                DataDownloadInformation information = prepared.Task.Result;

                // The prepared files sit in the download folder, and the install stays untouched
                // until Update is called with that information.
                Assert.Equal("new", File.ReadAllText(Path.Combine(information.DownloadDataFolderPath, "a.txt")));
                Assert.Equal("old", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                Assert.Equal(EUpdateResult.Successful, logic.Update(information));
                Assert.Equal("new", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                AssertDownloadsRemoved(information);

                // A preparation that fails, for an application the server does not know, ends
                // with no download information.
                prepared = new TaskCompletionSource<DataDownloadInformation>();
                // The handler captured the variable prepared rather than its first object, so
                // after the reassignment it completes the new source. The unknown ID is expected
                // to give a null result.
                logic.PrepareUpdateAsync(Config("Unknown", "1.0.0.0", installPath));
                Assert.True(prepared.Task.Wait(30000));
                Assert.Null(prepared.Task.Result);
            }
        }

        [Fact]
        public void CheckClientVersion_OffersTheServersUpdaterClient_AndRunClientUpdateStartsTheServiceConsole()
        {
            using (Env env = new Env())
            {
                // InstallPath as it is written by setups: without a trailing separator.
                string installPath = env.Folder("updater");
                env.SetRegistry("InstallPath", installPath);
                env.SetRegistry("ClientVersion", "2.0.0.0");
                env.AddVersion(EParameter.ClientApplicationID, "2.1.0.0", null);
                // The shell path is never used here; only its LanguageID is expected to carry over
                // to the updater config.
                ClientConfig shell = Config("Shell", "1.0", "/opt/shell");
                shell.LanguageID = 2055;
                UpdaterClientLogic logic = new UpdaterClientLogic();

                // The argument array is treated like Main's args with the program first. The first
                // entry is dropped, and each remaining one is quoted and followed by a space,
                // which gives "1" "/x y" as asserted below.
                Assert.True(logic.CheckClientVersion(Container(shell), new[] { "client.exe", "1", "/x y" }, out ClientConfig updater, out string newVersion));

                string exe = Path.Combine(installPath, "MILATIA.Updater.V2.Client.UI.exe");
                Assert.Equal("2.1.0.0", newVersion);
                // The updater is expected to close and restart its own UI exe, found in the
                // registry install path.
                Assert.Equal(new[] { exe }, updater.ShutdownApplications);
                Assert.Equal(exe, updater.RestartExe);
                Assert.Equal("\"1\" \"/x y\" ", updater.RestartCommands);
                Assert.Equal(2055, updater.LanguageID);
                // GetClientConfig is expected to return the ClientVersion written above.
                Assert.Equal("2.0.0.0", logic.GetClientConfig(installPath).VersionNo);

                string serviceInstallPath = env.Folder("service");
                env.SetRegistry("ServiceInstallPath", serviceInstallPath);
                // The service exe is a shell script that writes each argument on its own line to
                // console.txt, so the assert sees the exact arguments.
                Env.Script(Path.Combine(serviceInstallPath, "MILATIA.Updater.V2.Service.exe"), "printf '%s\\n' \"$@\" > \"" + env.Root + "/console.txt\"");
                logic.RunClientUpdate(updater, newVersion);
                // RunClientUpdate is expected to start the service exe with /runconsole and 1.
                Assert.Equal(new[] { "/runconsole", "1" }, File.ReadAllLines(Path.Combine(env.Root, "console.txt")));
            }
        }

        [Fact]
        public void CheckServiceVersion_OffersTheServersService_AndRunServiceUpdateRunsTheConsoleUpdaterAndRecordsTheVersion()
        {
            using (Env env = new Env())
            {
                // The console updater run below leaves its arguments in args.txt in this install
                // path.
                string installPath = env.InstallUpdater();
                env.SetRegistry("ServiceInstallPath", env.Folder("service"));
                env.SetRegistry("ServiceVersion", "2.0.0.0");
                env.AddVersion(EParameter.ServiceApplicationID, "2.2.0.0", null);
                UpdaterClientLogic logic = new UpdaterClientLogic();

                Assert.True(logic.CheckServiceVersion(null, out ClientConfig service, out string newVersion));
                Assert.Equal("2.2.0.0", newVersion);
                Assert.Equal("2.0.0.0", service.VersionNo);

                // Mono has no service control (ServiceController.GetServices throws): the service list
                // is that of a machine without the service.
                typeof(UpdaterClientLogic).GetField("services", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logic, new ServiceController[0]);
                logic.RunServiceUpdate(service, newVersion);

                string configFolder = Path.Combine(env.AppData, "MILATIA GmbH", "Updater", EParameter.ServiceApplicationID);
                // The expected arguments are 7 and the service's config folder under the Updater
                // folder in AppData, one per line.
                Assert.Equal(new[] { "7", configFolder }, File.ReadAllLines(Path.Combine(installPath, "args.txt")));
                // After the run, the registry is expected to hold the new ServiceVersion.
                Assert.Equal("2.2.0.0", Registry.LocalMachine.OpenSubKey(Env.KeyPath).GetValue("ServiceVersion"));
            }
        }

        [Fact]
        public async Task ShutdownApplications_ClosesTheRunningInstances_KillsThoseThatStay_AndSkipsOnesAlreadyGone()
        {
            using (Env env = new Env())
            {
                string closes = Path.Combine(env.Folder("apps"), "closes");
                string stays = Path.Combine(env.Root, "apps", "stays");
                // The copies give each kind of process its own executable path, and
                // ShutdownApplications entries are matched against those paths.
                File.Copy("/bin/sleep", closes);
                File.Copy("/bin/sh", stays);
                // Two copies of sleep end on a normal termination request. The shell copy ignores
                // TERM and loops, so only a kill stops it.
                Process[] processes =
                {
                    Process.Start(new ProcessStartInfo(closes, "60") { UseShellExecute = false }),
                    Process.Start(new ProcessStartInfo(closes, "60") { UseShellExecute = false }),
                    Process.Start(new ProcessStartInfo(stays, "-c \"trap '' TERM; while :; do sleep 1; done\"") { UseShellExecute = false })
                };
                try
                {
                    ClientConfig shell = Config("Shell", "1.0", env.Root);
                    shell.ShutdownApplications.AddRange(new[] { closes, stays });
                    UpdaterClientLogic logic = new UpdaterClientLogic();

                    // The scan is expected to group running processes by executable path: two IDs
                    // for closes and one for stays.
                    List<ShutdownApplicationInformation> applications = await logic.GetShutdownApplicationInformations(Container(shell));
                    ShutdownApplicationInformation closing = applications.Single(x => x.ApplicationPath == closes);
                    Assert.Equal(processes.Take(2).Select(x => x.Id).OrderBy(x => x), closing.ProcessIds.OrderBy(x => x));
                    Assert.Equal(new[] { processes[2].Id }, applications.Single(x => x.ApplicationPath == stays).ProcessIds);

                    // One instance ends between the scan and the shutdown.
                    Process gone = processes.Single(x => x.Id == closing.ProcessIds[0]);
                    gone.Kill();
                    gone.WaitForExit();
                    // One listed ID now belongs to a process that has already exited, and that
                    // must not count as a failure to close.
                    ClosedProcessInformation closed = logic.ShutdownApplications(applications);

                    Assert.False(closed.HasFailedToCloseProcesses());
                    // Every process has exited afterwards, including the one that ignores TERM.
                    Assert.All(processes, x => Assert.True(x.HasExited));
                }
                finally
                {
                    // Kills whatever survives a failed assert, so no sleep or shell loop outlives
                    // the test.
                    foreach (Process process in processes.Where(x => !x.HasExited))
                    {
                        process.Kill();
                    }
                }
            }
        }

        [Fact]
        public void RestartApplications_StartsEachExeOncePerDistinctCommand()
        {
            using (Env env = new Env())
            {
                string started = Path.Combine(env.Root, "started.txt");
                // The script appends its arguments, joined by spaces, to started.txt.
                string exe = Env.Script(Path.Combine(env.Root, "app"), "echo \"$*\" >> \"" + started + "\"");
                ClientConfig[] clients = { Config("A", "1", env.Root), Config("B", "1", env.Root), Config("C", "1", env.Root) };
                foreach (ClientConfig client in clients)
                {
                    client.RestartExe = exe;
                    // A and B share the command "-x", while C uses "-y" "z", so one exe has two
                    // distinct commands.
                    client.RestartCommands = client.ApplicationID == "C" ? "\"-y\" \"z\" " : "\"-x\" ";
                }

                new UpdaterClientLogic().RestartApplications(Container(clients));

                // Two starts are expected, writing -x and -y z. WaitForLines waits for both lines,
                // and sorting removes the dependence on start order.
                Assert.Equal(new[] { "-x", "-y z" }, Env.WaitForLines(started, 2).OrderBy(x => x));
            }
        }
    }
}
