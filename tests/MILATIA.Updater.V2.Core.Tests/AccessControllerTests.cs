using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MILATIA.Net;
using MILATIA.Serialization;
using MILATIA.Updater.V2.Access;
using MILATIA.Updater.V2.Access.DataTypes;
using Xunit;

namespace MILATIA.Updater.V2.Core.Tests
{
    public class AccessControllerTests
    {
        [Fact]
        public void IsUpdaterInstalled_NeedsInstallPathAndClientExe()
        {
            using (Env env = new Env())
            {
                // The registry has no InstallPath yet.
                Assert.False(new AccessController().IsUpdaterInstalled);

                env.SetRegistry("InstallPath", env.Folder("empty"));
                // An InstallPath alone is not enough while its folder lacks the client exe.
                Assert.False(new AccessController().IsUpdaterInstalled);

                env.InstallUpdater();
                Assert.True(new AccessController().IsUpdaterInstalled);
            }
        }

        [Fact]
        public async Task CheckVersionsAsync_GivesTheVersionTreeFromTheServer()
        {
            using (Env env = new Env())
            {
                env.InstallUpdater();
                env.AddVersion("Shell", "1.0.0.0", null);
                env.AddVersion("Shell", "1.10.0.0", null);
                env.AddVersion("Shell", "1.9.0.0", null);
                env.AddVersion("Catalog", "2.0.0.0", null);
                AccessController controller = new AccessController();
                // The child is asked for in lower case, yet the assertions expect Catalog's
                // 2.0.0.0.
                ClientConfig child = controller.GenerateConfig("catalog", "1.0.0.0", env.Root, "", "", 1033, null);
                ClientConfig shell = controller.GenerateConfig("Shell", "1.0.0.0", env.Root, "", "", 1033, new List<ClientConfig> { child });
                // No version of an unknown application: the server answers with no content.
                ClientConfig unknown = controller.GenerateConfig("Unknown", "3.0.0.0", env.Root, "", "", 1033, null);

                List<ApplicationVersionInformations> versions = await controller.CheckVersionsAsync(new List<ClientConfig> { shell, unknown });

                Assert.Equal("1.10.0.0", versions[0].NewVersion);
                Assert.Equal("2.0.0.0", versions[0].ChildApplications.Single().NewVersion);
                // The unknown application reports its own version back with no children; results
                // come in the order the configs were passed.
                Assert.Equal("3.0.0.0", versions[1].NewVersion);
                Assert.Empty(versions[1].ChildApplications);
            }
        }

        [Fact]
        public async Task CheckVersionAsync_AsksTheUpdaterUrlTheServerNames()
        {
            using (Env target = new Env())
            using (Env env = new Env(target.Server.BaseUrl))
            {
                env.InstallUpdater();
                env.AddVersion("Shell", "1.0.0.0", null);
                target.AddVersion("Shell", "2.0.0.0", null);
                AccessController controller = new AccessController();

                ApplicationVersionInformations version = await controller.CheckVersionAsync(
                    controller.GenerateConfig("Shell", "1.0.0.0", env.Root, "", "", 1033, null));

                Assert.Equal("2.0.0.0", version.NewVersion);
            }
        }

        [Fact]
        public void Update_LaysOutTheConfigsAndStartsTheClientWithStartTypeAndFolders()
        {
            using (Env env = new Env())
            {
                string installPath = env.InstallUpdater();
                AccessController controller = new AccessController();
                ClientConfig child = controller.GenerateConfig("Catalog", "1.0", "/opt/catalog", "", "", 1033, null);
                ClientConfig shell = controller.GenerateConfig("Shell", "2.0", "/opt/shell", "/opt/shell/shell.exe", "-x", 2055, new List<ClientConfig> { child }, "shell", false);
                controller.SetConnectionSettings(shell, new MILATIAWebProxy(), true, true);
                controller.SetShutdownApplication(shell, "/opt/shell/shell.exe");

                // Update writes each config under AppData/MILATIA GmbH/Updater/<application id>
                // and starts the client exe that InstallUpdater placed.
                controller.Update(shell);

                string shellFolder = Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "Shell");
                string childFolder = Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "Catalog");
                // The client exe was started with "1" and the shell's config folder.
                Assert.Equal(new[] { "1", shellFolder }, File.ReadAllLines(Path.Combine(installPath, "args.txt")));
                ClientConfig saved = XmlSerializer.DeserializeFromFile<ClientConfig>(Path.Combine(shellFolder, "config.xml"));
                // The child is saved in its own folder and referenced by path from the parent's
                // config.
                Assert.Equal(new[] { childFolder }, saved.ChildClientsPaths);
                Assert.Equal(new[] { "/opt/shell/shell.exe" }, saved.ShutdownApplications);
                // KeepAlive and Expect100Continue come from SetConnectionSettings.
                Assert.True(saved.KeepAlive && saved.Expect100Continue && !saved.ShowUI);
                Assert.Equal("/opt/catalog", XmlSerializer.DeserializeFromFile<ClientConfig>(Path.Combine(childFolder, "config.xml")).InstallPath);
            }
        }

        [Fact]
        public async Task GetProcessOpenInstances_FindsTheProcessItself()
        {
            Process current = Process.GetCurrentProcess();

            // Mono reads a process's name from /proc when it is asked: one that ends during the scan
            // (other test projects start short-lived processes) throws, so the scan is taken again.
            List<ShutdownProcess> instances = null;
            // Attempts 0 to 4 swallow the exception. At attempt 5 the filter fails and the
            // exception propagates, so at most six scans run.
            for (int attempt = 0; instances == null; attempt++)
            {
                try
                {
                    instances = (await new AccessController().GetProcessOpenInstances(current)).ToList();
                }
                catch (InvalidOperationException) when (attempt < 5)
                {
                }
            }

            // The current process must appear with its own id and name.
            Assert.Contains(instances, x => x.ProcessId == current.Id && x.Name == current.ProcessName);
        }
    }
}
