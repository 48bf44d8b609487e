/*
 * Gives the update server's two service addresses as read-only application settings, through one
 * shared instance that ServiceClient reads when it picks an endpoint.
 */
namespace MILATIA.Updater.V2.Common.Logic.Properties
{
    using System.Configuration;

    /// <summary>
    /// Addresses of the update server's web service. A program sets them in its .config file
    /// (applicationSettings, section MILATIA.Updater.V2.Common.Logic.Properties.Settings).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, and every caller of Default shares this one
        /// instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://updates.example/Service.svc")]
        public string SecureServiceURL
        {
            get
            {
                // The indexer yields the value from the program's .config file, or the
                // DefaultSettingValue above when the config sets none.
                return (string)this["SecureServiceURL"];
            }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://updates.example/Service.svc")]
        public string UnsecureServiceURL
        {
            get
            {
                return (string)this["UnsecureServiceURL"];
            }
        }
    }
}
