using System;
using System.IO;
using System.Threading.Tasks;
using MILATIA.Serialization;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Core.Tests;
using Next.Shell.Client.Startup;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using Next.Shell.ViewModel.Update;
using Xunit;

namespace Next.Shell.ViewModel.Tests
{
    /// <summary>
    /// The parts of the start-up (AppConfigurator.ConfigureAsync) that touch no WPF type: the
    /// catalogue configs' migration and the update check. (The catalogue systems themselves carry a
    /// WPF tab, so Mono can't make them.)
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public async Task ConfigMigrationTakesTheSingleCatalogueConfigThenFollowsTheServer()
        {
            using (var env = new ShellEnv())
            {
                // The single-catalogue shell's config beside the program (ShellEnv), matched to
                // the server's list by its display name.
                string served = Path.Combine(env.Root, "data", "catalog", "next.ini");
                using (var migration = new BackCompatibility())
                {
                    migration.Run(await env.CatalogsAsync(), false);

                    string local = Path.Combine(ShellEnv.LocalConfigs, "Wholesaler - Next", "Next.ini");
                    Assert.Equal(new[] { local }, migration.LocalConfigs(migration.LocalConfigsDir));
                    Assert.Equal(File.ReadAllText(served), File.ReadAllText(local));

                    // A later start takes the server's changed config, unless updates are off.
                    File.AppendAllText(served, "; changed\n");
                    migration.Run(await env.CatalogsAsync(), true);
                    Assert.DoesNotContain("changed", File.ReadAllText(local));
                    migration.Run(await env.CatalogsAsync(), false);
                    Assert.Equal(File.ReadAllText(served), File.ReadAllText(local));
                }
            }
        }

        /// <summary>
        /// The start's update check (no newer version: no updater run), the main window's notice of a
        /// new version and its forced update, which hands the shell to the updater as if no version
        /// were installed.
        /// </summary>
        [Fact]
        public void UpdateCheckAndForcedUpdateGoThroughTheUpdater()
        {
            using (var env = new Env())
            {
                string installPath = env.InstallUpdater();
                var settings = (ISettingsController)new SettingsController();
                settings.Settings.Collection.Add(new GeneralSettings { LanguageId = 2055 });
                var context = NextShellUpdateContext.Instance;
                context.SettingsController = settings;
                context.NextShellApplicationId = "NextShellApp";
                context.NextShellUpdaterId = "next-updater";
                var log = new Tracer();
                string args = Path.Combine(installPath, "args.txt");

                Assert.False(context.ExistsNewVersion());
                Assert.False(context.Update(log, "/x", false));
                Assert.False(File.Exists(args));

                env.AddVersion("NextShellApp", "2.0.0.0", null);
                Assert.True(context.ExistsNewVersion());
                Assert.False(context.Update(log, "/x", false, true));

                string folder = Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "NextShellApp");
                Assert.Equal(new[] { "1", folder }, File.ReadAllLines(args));
                var config = XmlSerializer.DeserializeFromFile<ClientConfig>(Path.Combine(folder, "config.xml"));
                Assert.Equal(new object[] { "NextShellApp", "0.0.0.0", "/x", (short)2055 },
                    new object[] { config.ApplicationID, config.VersionNo, config.RestartCommands, config.LanguageID });
                Assert.Empty(log.Entries);
            }
        }
    }
}
