using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.Core.Tests;
using MILATIA.Updater.V2.Service;
using MILATIA.Updater.V2.Service.Logic;
using Microsoft.Win32;
using StandInServer;
using TestSupport;
using Xunit;

namespace MILATIA.Updater.V2.Service.Tests
{
    public class ServiceLogicTests
    {
        private const string ClientID = EParameter.ClientApplicationID;

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CheckServiceURL_StoresAnotherURLTheServerNames_AndTheVersionCheckThenAsksThere(bool serverNamesAnother)
        {
            // The first server offers the installed service version, the one it names a newer one.
            int otherPort = Shared.FreePort();
            string otherUrl = "http://127.0.0.1:" + otherPort + "/";
            // With true, the first server hands out the second server's URL; with false, the test
            // expects the URL to stay at the first server and no client start.
            using (Env env = new Env(serverNamesAnother ? otherUrl : string.Empty))
            using (Server other = StandInServer.Program.Start(otherPort, Path.Combine(env.Root, "other")))
            {
                string installPath = env.InstallUpdater();
                env.SetRegistry("ServiceVersion", "2.0.0.0");
                env.AddVersion(EParameter.ServiceApplicationID, "2.0.0.0", null);
                env.Folder(Path.Combine("other", "updater", EParameter.ServiceApplicationID, "2.1.0.0"));
                ServiceLogic logic = new ServiceLogic();

                logic.CheckServiceURL(false);
                logic.CheckServiceVersion();

                Assert.Equal(serverNamesAnother ? otherUrl : env.Server.BaseUrl, logic.GetRegistryValue("URL", null));
                // A different service version starts the updater client's self-update (start type 3).
                string argsFile = Path.Combine(installPath, "args.txt");
                // args.txt exists only if the client exe was started; File.ReadAllLines gives one
                // line per argument written by the script.
                Assert.Equal(serverNamesAnother ? new[] { "3" } : null, File.Exists(argsFile) ? File.ReadAllLines(argsFile) : null);
            }
        }

        [Theory]
        [InlineData("2.5.0.0", "Idle")]
        [InlineData("2.4.0.0", null)]
        public void UpdateClient_ReplacesTheClientsFilesByTheServersVersion(string serverVersion, string updaterState)
        {
            using (Env env = new Env())
            {
                string installPath = env.InstallUpdater();
                env.Folder("updater", "a.txt", "old", "old.txt", "gone");
                env.SetRegistry("ClientVersion", "2.0.0.0");
                env.AddVersion(ClientID, serverVersion, "<ApplicationVersionConfig><FilesToDelete><string>old.txt</string></FilesToDelete></ApplicationVersionConfig>",
                    "a.txt", "new", Path.Combine("bin", "b.dll"), "b");
                ServiceLogic logic = new ServiceLogic();

                Assert.Equal(EUpdateResult.Success, UpdateClient(logic));

                Assert.Equal("new", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(installPath, "bin", "b.dll")));
                Assert.False(File.Exists(Path.Combine(installPath, "old.txt")));
                Assert.Equal(serverVersion, logic.GetRegistryValue("ClientVersion", null));
                // The version is checked both in the registry and in the client config written
                // into the install folder.
                Assert.Equal(serverVersion, new CommonLogic().UpdaterCommonController.GetClientConfig(installPath).VersionNo);
                Assert.Equal(updaterState, logic.GetRegistryValue("UpdaterState", null));
            }
        }

        [Theory]
        [InlineData("2.5.0.0", EUpdateResult.NothingToDo)]
        [InlineData(null, EUpdateResult.NoUpdate)]
        public void UpdateClient_WithNothingToUpdate_LeavesTheClient(string clientVersion, EUpdateResult expected)
        {
            using (Env env = new Env())
            {
                string installPath = env.InstallUpdater();
                env.Folder("updater", "a.txt", "old");
                if (clientVersion != null)
                {
                    env.SetRegistry("ClientVersion", clientVersion);
                }

                env.AddVersion(ClientID, "2.5.0.0", null, "a.txt", "new");
                // A running updater client is left running when nothing is installed.
                string exe = Path.Combine(env.Folder("client"), "MILATIA.Updater.V2.Client.UI");
                // A copy of sleep under the client's name stands for a running updater client for
                // 60 seconds.
                File.Copy("/bin/sleep", exe);
                Process client = Process.Start(exe, "60");

                Assert.Equal(expected, new ServiceLogic().UpdateClient(true));
                Assert.Equal("old", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                // Neither result may end the running client, and a.txt keeps its old content.
                Assert.False(client.HasExited);
                client.Kill();
            }
        }

        [Fact]
        public void UpdateClient_WithoutTheDiscSpace_DownloadsNothing()
        {
            using (Env env = new Env())
            using (Server server = new Server(Shared.FreePort()))
            {
                // The stand-in's routes behind one that counts the data files asked for.
                DataRequests dataRequests = new DataRequests();
                // Registration order matters: DataRequests is asked first and always returns
                // false, so each request still reaches UpdaterRoutes after being counted.
                server.Register(dataRequests);
                server.Register(new UpdaterRoutes(Path.Combine(env.Root, "data"), server.BaseUrl));
                server.Start();
                // Replaces the URL Env stored, so the updater talks to this counting server and
                // not Env's own.
                env.SetRegistry("URL", server.BaseUrl);
                env.InstallUpdater();
                env.SetRegistry("ClientVersion", "2.0.0.0");
                // A PackageSize of 9000000000000000000 bytes still fits a long but exceeds any
                // disc, so the disc space check must fail.
                env.AddVersion(ClientID, "2.5.0.0", "<ApplicationVersionConfig><PackageSize>9000000000000000000</PackageSize></ApplicationVersionConfig>", "a.txt", "new");

                Assert.Equal(EUpdateResult.NotEnoughDiscSpace, UpdateClient(new ServiceLogic()));
                // Zero data requests means the disc space check ran before any file was
                // downloaded.
                Assert.Equal(0, dataRequests.Count);
            }
        }

        [Fact]
        public void UpdateClient_WithAFailedDownload_IsDataCorrupt_AndKeepsTheClientVersion()
        {
            using (Env env = new Env())
            {
                env.InstallUpdater();
                env.SetRegistry("ClientVersion", "2.0.0.0");
                env.AddVersion(ClientID, "2.5.0.0", null, "a.txt", "new");
                // The server packs the version on this first request; its archive is then removed (404).
                new CommonLogic().WebServiceController.GetHashcodeFile(ClientID, "2.5.0.0");
                // Only archives of a.txt whose path holds the client's application ID are removed,
                // so the later download of that version fails.
                foreach (string archive in Directory.GetFiles(Path.Combine(Path.GetTempPath(), "StandInServer"), "a.txt.zip", SearchOption.AllDirectories).Where(x => x.Contains(ClientID)))
                {
                    File.Delete(archive);
                }

                ServiceLogic logic = new ServiceLogic();

                Assert.Equal(EUpdateResult.DataCorrupt, UpdateClient(logic));
                // A failed download must not raise the stored client version.
                Assert.Equal("2.0.0.0", logic.GetRegistryValue("ClientVersion", null));
            }
        }

        [Fact]
        public void ServiceStart_WithoutAServiceVersionOnTheServer_StillUpdatesTheClient()
        {
            using (Env env = new Env())
            {
                env.InstallUpdater();
                env.SetRegistry("ClientVersion", "2.0.0.0");
                env.AddVersion(ClientID, "2.5.0.0", null, "a.txt", "new");
                ServiceLogic logic = new ServiceLogic();

                // OnStart is not public, so it is invoked through reflection with an empty
                // argument list; no service version was added to the server.
                typeof(UpdaterService).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new UpdaterService(), new object[] { new string[0] });

                // Polls for up to 100 × 100 ms, ten seconds, to let the client update finish after
                // OnStart has returned.
                for (int i = 0; i < 100 && !"2.5.0.0".Equals(logic.GetRegistryValue("ClientVersion", null)); i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal("2.5.0.0", logic.GetRegistryValue("ClientVersion", null));
            }
        }

        [Fact]
        public void UpdateClient_FailingAfterTheCopy_RestoresTheBackup()
        {
            using (Env env = new Env())
            {
                string installPath = env.InstallUpdater();
                env.Folder("updater", "a.txt", "old");
                env.SetRegistry("ClientVersion", "2.0.0.0");
                // A version config whose list of files to delete holds no path.
                env.AddVersion(ClientID, "2.5.0.0", "<ApplicationVersionConfig xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'><FilesToDelete><string xsi:nil='true' /></FilesToDelete></ApplicationVersionConfig>",
                    "a.txt", "new");
                ServiceLogic logic = new ServiceLogic();

                // The exception from the nil path leaves UpdateClient; the asserts below check the
                // state it leaves behind.
                Assert.Throws<ArgumentNullException>(() => UpdateClient(logic));

                // The old a.txt is back, the version is unchanged and UpdaterState is back to
                // Idle, as after the backup is restored.
                Assert.Equal("old", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                Assert.Equal("2.0.0.0", logic.GetRegistryValue("ClientVersion", null));
                Assert.Equal("Idle", logic.GetRegistryValue("UpdaterState", null));
            }
        }

        [Fact]
        public void KillUpdaterClients_EndsTheRunningUpdaterClients()
        {
            using (Env env = new Env())
            {
                // A program named as the updater client (Mono names a process after its executable).
                string exe = Path.Combine(env.Folder("client"), "MILATIA.Updater.V2.Client.UI");
                File.Copy("/bin/sleep", exe);
                Process client = Process.Start(exe, "60");
                ServiceLogic logic = new ServiceLogic();
                // The running copy must be found before the kill, or the later assert would prove
                // nothing.
                Assert.True(logic.CheckUpdaterClientRunning());

                logic.KillUpdaterClients();

                Assert.True(client.HasExited);
                Assert.False(logic.CheckUpdaterClientRunning());
            }
        }

        [Fact]
        public void RestartUpdater_StartsTheUpdaterClientWithItsRestartCommands()
        {
            using (Env env = new Env())
            {
                string installPath = env.InstallUpdater();
                // RestartCommands are saved as one string in the client config of the install
                // folder.
                new CommonLogic().UpdaterCommonController.SaveClientConfig(new ClientConfig { ApplicationID = ClientID, InstallPath = installPath, RestartCommands = "5 /configs/shell" }, installPath);

                new ServiceLogic().RestartUpdater();

                // The string arrives as two arguments; WaitForLines waits because the client is
                // started without waiting for it.
                Assert.Equal(new[] { "5", "/configs/shell" }, Env.WaitForLines(Path.Combine(installPath, "args.txt"), 2));
            }
        }

        [Fact]
        public void GetPCIdentifier_IsGeneratedOnce_StoredUnderID_AndReused()
        {
            using (Env env = new Env())
            {
                string id = new ServiceLogic().GetPCIdentifier();

                // The identifier has to parse as a Guid.
                Assert.True(Guid.TryParse(id, out Guid guid));
                Assert.Equal(id, Registry.LocalMachine.OpenSubKey(Env.KeyPath).GetValue("ID"));
                // A second ServiceLogic gets the same value, read back from the ID registry value
                // and not generated again.
                Assert.Equal(id, new ServiceLogic().GetPCIdentifier());
            }
        }

        /// <summary>
        /// UpdateClient(true), which leaves no download folder in the temp folder, whatever its result.
        /// Other test processes make such folders for a while (the FTP tests): those go, a download
        /// folder left behind stays.
        /// </summary>
        private static EUpdateResult UpdateClient(ServiceLogic logic)
        {
            // The temp folder's subfolders before the update, so that only folders made during it
            // are checked.
            string[] before = Directory.GetDirectories(Path.GetTempPath());
            try
            {
                return logic.UpdateClient(true);
            }
            finally
            {
                // Only new folders named by 32 lowercase hex digits, the Guid "N" format, count as
                // download folders.
                string[] made = Directory.GetDirectories(Path.GetTempPath()).Except(before).Where(x => Regex.IsMatch(Path.GetFileName(x), "^[0-9a-f]{32}$")).ToArray();
                // Waits up to ten seconds so that folders of other test processes have time to
                // vanish; a folder left by the update stays and fails the assert.
                for (int i = 0; i < 100 && made.Any(Directory.Exists); i++)
                {
                    Thread.Sleep(100);
                }

                Assert.DoesNotContain(made, Directory.Exists);
            }
        }

        /// <summary>
        /// Counts the requests for data files and leaves them to the next routes.
        /// </summary>
        private sealed class DataRequests : IRoutes
        {
            /// <summary>
            /// A public field, so Interlocked can increment it from the listener's threads.
            /// </summary>
            public int Count;

            public bool Handle(HttpListenerContext context)
            {
                // Counts case-insensitively every request whose path starts with /data/.
                if (context.Request.Url.AbsolutePath.StartsWith("/data/", StringComparison.OrdinalIgnoreCase))
                {
                    Interlocked.Increment(ref Count);
                }

                // Returning false hands the request on to the next registered routes.
                return false;
            }
        }
    }
}
