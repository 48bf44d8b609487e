using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Next.Shell.Client.Startup;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Translations;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using TM.Protect.DataShield;
using TM.Protect.ProtectAPI;
using TM.Protect.ProtectAPI.Crypton;
using Xunit;

namespace Next.Shell.ViewModel.Tests
{
    /// <summary>
    /// The parts of the start-up (AppConfigurator.ConfigureAsync) that touch no WPF type: the
    /// catalogue configs' and the oldest settings' migration (the update check: UpdateTests). (The catalogue systems themselves carry a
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

                    // A config whose catalogue the server no longer lists is left as it is.
                    string gone = Path.Combine(ShellEnv.LocalConfigs, "Gone - Old", "Next.ini");
                    Directory.CreateDirectory(Path.GetDirectoryName(gone));
                    File.WriteAllText(gone, "old");
                    migration.Run(await env.CatalogsAsync(), false);
                    Assert.Equal("old", File.ReadAllText(gone));
                }
            }
        }

        [Fact]
        public async Task ExampleHostsFirstStartGivesItsCatalogueTheConfigAndSystemsItReads()
        {
            // The example host's CatalogName and stand-in data: the migration writes each config
            // under CatalogName, the catalogue system reads it under its display name and names
            // its systems by translation (ToLocalizedDictionary).
            string example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example");
            string catalogName = XDocument.Load(Path.Combine(example, "App.config")).Descendants("add")
                .Single(setting => (string)setting.Attribute("key") == "CatalogName").Attribute("value").Value;
            using (var env = new ShellEnv(Path.Combine("example", "catalog")))
            {
                ShellEnv.SetAppSetting("CatalogName", catalogName);
                try
                {
                    var catalogs = await env.CatalogsAsync();
                    using (var migration = new BackCompatibility())
                    {
                        migration.Run(catalogs, false);
                    }

                    INextShellConfiguration config = new NextShellConfiguration(catalogs.Single().GetLocalConfigFile());
                    Assert.All(config.Urls.Keys, key => Assert.NotNull(LanguageManager.Instance.GetTranslation(int.Parse(key), LanguageIds.De)));
                }
                finally
                {
                    ShellEnv.SetAppSetting("CatalogName", "NextShellTests");
                }
            }
        }

        /// <summary>
        /// The oldest settings (LocalSettings beside UserSettings, passwords under the 256-bit
        /// cipher) become the settings the start loads.
        /// </summary>
        [Fact]
        public void SettingsLoadMigratesTheOldestSettings()
        {
            // The migration looks for LocalSettings beside the path and writes the path itself.
            using (var env = new ShellEnv())
            {
                string path = Path.Combine(env.Folder("settings"), "UserSettings");
                var general = new GeneralSettings();
                general.Proxy.MILATIAWebProxy.ProxyPassword = StringCipher.Encrypt("secret", DataShield.Instance.GetStaticVector(), 256);
                DataShield.Instance.SerializedFile(path.Replace("UserSettings", "LocalSettings"), null, new UserSettings { Collection = { general } }, new[] { typeof(GeneralSettings) });

                ISettingsController controller = new SettingsController(new SettingsControllerParameters(path, path + ".proxy", null, env.Log));
                controller.LoadSettingsFailed += (sender, e) => Assert.Fail("not loaded");
                controller.Load();

                Assert.Equal("secret", ProtectionService.DecryptInMemoryData(controller.Settings.GetSettings<GeneralSettings>().Proxy.MILATIAWebProxy.ProxyPassword));
            }
        }
    }
}
