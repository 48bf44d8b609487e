/*
 * Turns settings stored in the legacy format into a new settings controller. The constructor loads
 * the legacy settings file right away, merges a separate proxy file into it if one exists, and
 * then deletes that proxy file. Map builds a SettingsController for the first catalog system. It
 * adds one GeneralSettings entry and one catalog-specific entry, either the redesign or the
 * classic variant, both copied from the loaded values. Dispose releases the loaded settings, so
 * Map has to run before it.
 */
using System;
using System.Collections.Generic;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Data;
using Next.Shell.ViewModel.Startup;
using System.Linq;
using Next.Shell.Common.Settings.Models;
using TM.Protect.DataShield;
using TM.Protect.ProtectAPI;
using System.IO;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Client.Startup
{
    public class SettingsManagerMapper : IDisposable
    {
        private readonly string localSettingsPath;
        private readonly string localProxyPath;
        /// <summary>
        /// Filled once by LoadSettings; Map dereferences it and its ProxySettings and
        /// RedesignSettings without null checks.
        /// </summary>
        private LocalSettings oldSettings;

        public SettingsManagerMapper(string path, string proxyPath)
        {
            this.localSettingsPath = path;
            this.localProxyPath = proxyPath;
            // Loading here means file errors surface at construction, and the proxy file is
            // already gone once the constructor returns.
            this.LoadSettings();
        }

        public ISettingsController Map(IEnumerable<CatalogSystem> catalogs, ITracer settingsLogger)
        {
            var controller = new SettingsController();
            // First() throws InvalidOperationException on an empty sequence; only the first system
            // is mapped, and any further systems are ignored.
            var activeSystem = catalogs.First();
            // The controller gets both file paths and a list holding only the active system's
            // config.
            controller.SetParameters(new SettingsControllerParameters(localSettingsPath, localProxyPath, new List<Common.Configuration.INextShellConfiguration>() { activeSystem.Config }, settingsLogger));

            var generalSettings = new GeneralSettings();
            // A new Guid on every call, so two Map calls produce general settings with different
            // Ids.
            generalSettings.Id = Guid.NewGuid().ToString();
            generalSettings.DisplayLabelId = 4;

            generalSettings.IsControlFileLoadEnabled = this.oldSettings.IsControlFileLoadEnabled;
            generalSettings.IsNatCodeSearchEnabled = this.oldSettings.IsNatCodeSearchEnabled;
            generalSettings.IsKdNameSwitched = this.oldSettings.IsKdNameSwitched;
            generalSettings.IsDeleteNameCommaEnabled = this.oldSettings.IsDeleteNameCommaEnabled;
            generalSettings.LanguageId = this.oldSettings.LanguageId;
            generalSettings.NewsFileCheckSum = this.oldSettings.NewsFileCheckSum;
            // These proxy values come from the proxy file when it existed, otherwise from whatever
            // the main settings file held.
            generalSettings.Proxy.AuthenticationOption = this.oldSettings.ProxySettings.AuthenticationOption;
            generalSettings.Proxy.MILATIAWebProxy = this.oldSettings.ProxySettings.MILATIAWebProxy;
            generalSettings.Proxy.Expect100Continue = this.oldSettings.ProxySettings.Expect100Continue;
            generalSettings.Proxy.KeepAlive = this.oldSettings.ProxySettings.KeepAlive;
            generalSettings.Proxy.ServerOption = this.oldSettings.ProxySettings.ServerOption;
            generalSettings.Proxy.UseProxy = this.oldSettings.ProxySettings.UseProxy;

            controller.Settings.Collection.Add(generalSettings);

            // The config's IsRedesign flag picks the settings type; only the redesign variant
            // carries shopping-cart mode and session id.
            if (activeSystem.Config.IsRedesign)
            {
                // Add RedesignCatalogSettings
                var catalogSettings = new RedesignCatalogSettings();
                catalogSettings.CustomerNumber = this.oldSettings.CustomerNumber;
                // Ties the catalog settings to the active system through its catalog info Id.
                catalogSettings.Id = activeSystem.Info.Id.ToString();
                catalogSettings.IsAutoLoginEnabled = this.oldSettings.IsAutoLoginEnabled;
                catalogSettings.LanguageId = this.oldSettings.LanguageId;
                catalogSettings.Password = this.oldSettings.NextPassword;
                catalogSettings.SelectedSystemUrl = this.oldSettings.NextLoginAddress;
                catalogSettings.TraderId = this.oldSettings.TraderId;
                catalogSettings.User = this.oldSettings.NextUserName;
                catalogSettings.SelectedDms = this.oldSettings.SelectedDms;

                // The legacy AllowEmptyShoppingCart value is stored as ShoppingCartMode.
                catalogSettings.ShoppingCartMode = this.oldSettings.RedesignSettings.AllowEmptyShoppingCart;
                catalogSettings.SessionId = this.oldSettings.RedesignSettings.SID;
                controller.Settings.Collection.Add(catalogSettings);
            }
            else
            {
                // Add HighflyCatalogSettings
                var catalogSettings = new CatalogSettings();
                catalogSettings.CustomerNumber = this.oldSettings.CustomerNumber;
                catalogSettings.Id = activeSystem.Info.Id.ToString();
                catalogSettings.IsAutoLoginEnabled = this.oldSettings.IsAutoLoginEnabled;
                catalogSettings.LanguageId = this.oldSettings.LanguageId;
                catalogSettings.Password = this.oldSettings.NextPassword;
                catalogSettings.SelectedSystemUrl = this.oldSettings.NextLoginAddress;
                catalogSettings.TraderId = this.oldSettings.TraderId;
                catalogSettings.User = this.oldSettings.NextUserName;
                catalogSettings.SelectedDms = this.oldSettings.SelectedDms;
                controller.Settings.Collection.Add(catalogSettings);
            }

            // The settings are only added to the controller's collection here; nothing is written
            // to disk.
            return controller;
        }

        private void LoadSettings()
        {
            // Both files are read with this machine's hardware vector from HardwareIdentifier.
            this.oldSettings = DataShield.Instance.DeserializeFile<LocalSettings>(this.localSettingsPath, HardwareIdentifier.Instance.HardwareVector, null);

            // The file is deleted after it has been read, so a second mapper on the same paths
            // keeps the proxy settings from the main file.
            if (File.Exists(this.localProxyPath))
            {
                var proxyData = DataShield.Instance.DeserializeFile<NextShellMILATIAProxyData>(this.localProxyPath, HardwareIdentifier.Instance.HardwareVector, null);
                // Replaces any proxy settings from the main file with those from the separate
                // proxy file.
                this.oldSettings.ProxySettings = new ProxySettings(proxyData);

                // Delete Proxy file
                this.localProxyPath.SafeDelete();
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only drops the reference to the loaded settings; repeated calls are no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.oldSettings = null;
                }

                this.disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
