/*
 * Reads three basket service addresses from the program's application settings through one shared
 * instance. Each property looks its value up by its own name and falls back to the attribute's
 * default when the .config file sets none. Application-scoped settings have no setter here, so
 * code cannot change them at run time.
 */
namespace Next.Shell.WebClient.Properties
{
    using System.Configuration;

    /// <summary>
    /// Addresses of the SOAP basket service of the redesign catalogues, one per proxy. A program
    /// sets them in its .config file (applicationSettings, section
    /// Next.Shell.WebClient.Properties.Settings).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads from several threads are serialized, and
        /// every caller shares this one object through Default.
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
        [DefaultSettingValue("https://basket.example/test/BasketServices.asmx")]
        public string Next_Shell_WebClient_BasketWebService_BasketServices
        {
            get
            {
                // The key must equal the property's name, because the indexer looks the setting up
                // by that name.
                return (string)this["Next_Shell_WebClient_BasketWebService_BasketServices"];
            }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://basket.example/integration/BasketServices.asmx")]
        public string Next_Shell_WebClient_BasketWebServiceIntegration_BasketServices
        {
            get
            {
                return (string)this["Next_Shell_WebClient_BasketWebServiceIntegration_BasketServices"];
            }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://basket.example/live/BasketServices.asmx")]
        public string Next_Shell_WebClient_BasketWebServiceLive_BasketServices
        {
            get
            {
                return (string)this["Next_Shell_WebClient_BasketWebServiceLive_BasketServices"];
            }
        }
    }
}
