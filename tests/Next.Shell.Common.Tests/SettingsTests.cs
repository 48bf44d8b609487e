/*
 * Tests of the shell's settings: the controller's protected save and change tracking, the import
 * of a legacy proxy file, the settings manager's save and load, and deleting saved logins. All
 * tests share the Env collection, whose TestEnv points the application data folder at a temp
 * folder before the first test. SavedController builds a controller with a general and a catalogue
 * settings entry and saves it once, giving each test a saved baseline to compare with.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Data.Login;
using Next.Shell.Common.Settings.Models;
using TM.NutShell.Common.Logging;
using TM.Protect.DataShield;
using TM.Protect.ProtectAPI;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [Collection(EnvCollection.Name)]
    public class SettingsTests
    {
        // SettingsController.Load can't run under Mono: both its paths build GeneralSettings through
        // the constructor that asks LanguageManager (see TestEnv.General). The controller is filled
        // by hand instead, as Load leaves it.
        private static (ISettingsController, GeneralSettings, CatalogSettings, string) SavedController()
        {
            // A fresh folder under the temp application data folder for each call, so controllers
            // never share a settings file.
            var path = Path.Combine(TestEnv.NewDir(), "UserSettings");
            var controller = new SettingsController();
            // The proxy file goes beside the settings file under the same name with ".proxy"
            // added.
            controller.SetParameters(new SettingsControllerParameters(path, path + ".proxy", null, new ShellLogger("Tests", null, false)));
            var general = TestEnv.General();
            var catalog = new CatalogSettings { Id = "cat", User = "user", Password = ProtectionService.EncryptInMemoryData("secret"), CustomerNumber = "1", HasCustomerNumber = true, SelectedDms = "DmsA" };
            controller.Settings.Collection.AddRange(new SettingsBase[] { general, catalog });
            ((ISettingsController)controller).Save();
            return (controller, general, catalog, path);
        }

        [Fact]
        public void ControllerSavesProtectedAndTellsChanges()
        {
            var (controller, general, catalog, path) = SavedController();

            // The file on disk must not show the JSON key in plain text; only the decrypted
            // content holds it.
            Assert.DoesNotContain("\"User\"", File.ReadAllText(path));
            var json = ProtectionService.DecryptDataFromFile(path);
            Assert.Contains("\"User\":\"user\"", json);
            // Even decrypted, the JSON must not hold the password in plain text.
            Assert.DoesNotContain("secret", json);
            Assert.False(controller.HasChanged());

            // The same password encrypted again, and clear-cache turned off: no mandatory change.
            catalog.Password = ProtectionService.EncryptInMemoryData("secret");
            general.IsClearCacheEnabled = false;
            Assert.True(controller.HasChanged());
            Assert.False(controller.HasMandatoryChanges());

            // A second catalogue with another DMS, saved: no DMS changed.
            controller.Settings.Collection.Add(new CatalogSettings { Id = "other", Password = ProtectionService.EncryptInMemoryData("pw"), SelectedDms = "DmsC" });
            controller.Save();
            // After this save the baseline holds both catalogues, so neither counts as a changed
            // DMS.
            Assert.Empty(controller.GetChangedDmsCatalogSettings());

            catalog.SelectedDms = "DmsB";
            // Changing SelectedDms makes that catalogue the single changed one, returned as the
            // same instance.
            Assert.Same(catalog, Assert.Single(controller.GetChangedDmsCatalogSettings()));
            catalog.CustomerNumber = "2";
            // A changed customer number counts as a mandatory change, unlike the edits above.
            Assert.True(controller.HasMandatoryChanges());

            controller.Reset();
            Assert.False(controller.HasChanged());
            // Reset brings back the saved values: the customer number is "1" again and no DMS
            // change remains.
            Assert.Equal("1", controller.Settings.GetSettings<CatalogSettings>().CustomerNumber);
            Assert.Empty(controller.GetChangedDmsCatalogSettings());
        }

        [Fact]
        public void ProxyEditIsAMandatoryChange()
        {
            // GeneralSettings(other) copies other's proxy, so the snapshot does not see the edit.
            var (controller, general, _, _) = SavedController();
            // A host under .invalid never resolves, so the address is only stored and never
            // contacted.
            general.Proxy.MILATIAWebProxy.ProxyServerAddress = "http://proxy.invalid:8080";

            Assert.True(controller.HasChanged());
            Assert.True(controller.HasMandatoryChanges());
        }

        [Fact]
        public void LoadProxySettingsImportsTheLegacyFile()
        {
            // The legacy proxy file lies under the company folder and the test program's name in
            // the temp application data folder.
            var folder = Directory.CreateDirectory(Path.Combine(TestEnv.AppData, Log.MILATIAGmbh, "NextShellCommonTests")).FullName;
            var file = Path.Combine(folder, "ProxySettings");
            DataShield.Instance.SerializedFile(file, null, new NextShellMILATIAProxyData
            {
                UserName = "proxyUser",
                Password = ProtectionService.EncryptInMemoryData("proxyPassword"),
                ServerAddress = "http://proxy.invalid:8080",
                ServerOption = EServerOption.Custom,
                AuthenticationType = EAuthenticationOption.Windows
            });

            var proxy = SettingsController.LoadProxySettings();
            // The file is removed at once so the second LoadProxySettings below finds no files.
            File.Delete(file);

            Assert.True(proxy.UseProxy);
            // A legacy Windows authentication comes back as None, while the server option is kept.
            Assert.Equal(EAuthenticationOption.None, proxy.AuthenticationOption);
            Assert.Equal(EServerOption.Custom, proxy.ServerOption);
            // The imported password comes back decrypted.
            Assert.Equal("proxyPassword", proxy.MILATIAWebProxy.ProxyPassword);
            Assert.Equal("http://proxy.invalid:8080", proxy.MILATIAWebProxy.ProxyServerAddress);
            // Without files the defaults come back (the JSON file's path needs LanguageManager too).
            Assert.Equal(new ProxySettings(), SettingsController.LoadProxySettings());
        }

        [Fact]
        public void SettingsManagerSavesAndLoads()
        {
            var manager = SettingsManager.Instance;
            // The path and the defaults below come from the test program's configuration, in the
            // project-1 folder.
            Assert.Equal(Path.Combine(TestEnv.AppData, Log.MILATIAGmbh, "NextShellCommonTests", "project-1", "UserSettings"), manager.SettingsFilePath);
            Assert.Equal("http://localhost/live", manager.Settings.NextLoginAddress);
            Assert.Equal(EServerOption.InternetExplorer, manager.Settings.ProxySettings.ServerOption);

            manager.Settings.NextUserName = "user";
            manager.Settings.NextPassword = ProtectionService.EncryptInMemoryData("secret");
            manager.Settings.ProxySettings.AuthenticationOption = EAuthenticationOption.Windows;
            var saved = new ManualResetEventSlim();
            // Saving reports its end only through the callback, so the test waits up to five
            // seconds for it.
            manager.SaveSettings(saved.Set);
            Assert.True(saved.Wait(5000));
            // The saved file must not show the user name in plain text.
            Assert.DoesNotContain("user", File.ReadAllText(manager.SettingsFilePath));

            manager.LoadSettings();
            Assert.Equal("user", manager.Settings.NextUserName);
            Assert.Equal("secret", ProtectionService.DecryptInMemoryData(manager.Settings.NextPassword));
            // As with the legacy import, Windows authentication is loaded back as None.
            Assert.Equal(EAuthenticationOption.None, manager.Settings.ProxySettings.AuthenticationOption);

            // A broken file gives fresh settings; a proxy file that can't be read is deleted, and
            // the default proxy is taken.
            var proxyFile = Path.Combine(TestEnv.AppData, Log.MILATIAGmbh, "NextShellCommonTests", "ProxySettings");
            File.WriteAllText(proxyFile, "broken");
            File.WriteAllText(manager.SettingsFilePath, "broken");
            manager.LoadSettings();
            Assert.False(File.Exists(proxyFile));
            Assert.Equal(EServerOption.InternetExplorer, manager.Settings.ProxySettings.ServerOption);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeletingASavedLoginRemovesItFromTheSettings(bool byTrader)
        {
            // The delete commands take the entry out of SavedLoginCredentials, so it is not saved again.
            LoginData Login(string customer, int trader) => new LoginData { CustomerNr = customer, TraderId = trader, Credentials = new List<LoginCredential> { new LoginCredential { Username = "user" } } };
            // HasTraderId chooses which delete command the case uses: by trader ID 7 or by
            // customer "1", both naming the first login.
            var settings = new CatalogSettings { HasTraderId = byTrader };
            settings.SavedLoginCredentials.AddRange(new[] { Login("1", 7), Login("2", 8) });
            var context = new CatalogSettingsDataContextBase(settings);

            if (byTrader)
            {
                context.DeleteSavedTraderIdCommand.Execute(7);
            }
            else
            {
                context.DeleteSavedCustomerCommand.Execute("1");
            }

            // Only the second login, customer "2", is left.
            Assert.Equal(new[] { "2" }, settings.SavedLoginCredentials.Select(login => login.CustomerNr));
        }
    }
}
