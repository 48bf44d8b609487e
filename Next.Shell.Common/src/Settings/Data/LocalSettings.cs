/*
 * Holds the per-user shell settings that are stored: login data, order and control-file options,
 * proxy and redesign settings. The constructor sets defaults that depend on the catalogue, read
 * from the program configuration. An XML serializer building the object runs the constructor
 * first, so stored values then replace those defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Settings.Data.Login;
using TM.NutShell.Common.Configuration;

namespace Next.Shell.Common.Settings.Data
{
    [Serializable]
    public class LocalSettings
    {
        /// <summary>
        /// Get-only, so the XML serializer neither writes nor reads it; the value always comes from
        /// the initializer.
        /// </summary>
        public string NextShellPluginId { get; } = "30423A1083B743A8A06AE92C34991F8E";

        public string Pl24PluginId { get; } = "F41A30EF5C7F4030858D2B813202AA3F";

        public short LanguageId { get; set; }

        public string NextLoginAddress { get; set; }

        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check.
        /// </summary>
        public List<LoginData> SavedLoginCredentials { get; set; } = new List<LoginData>();

        public string Pl24Company { get; set; }

        public string Pl24UserName { get; set; }

        public string Pl24Password { get; set; }

        public string NextUserName { get; set; }

        public string NextPassword { get; set; }

        public string CustomerNumber { get; set; }

        public bool IsClearCacheEnabled { get; set; } = true;

        public EEncoding OrderEncoding { get; set; }

        public int ControlfileLoadPostAction { get; set; }

        public int? TraderId { get; set; }

        public bool IsControlFileLoadEnabled { get; set; }

        public bool IsKdNameSwitched { get; set; }

        public bool IsNatCodeSearchEnabled { get; set; }

        public bool IsDeleteNameCommaEnabled { get; set; }

        public bool HideIncludedWorks { get; set; }

        public bool IsAutoLoginEnabled { get; set; }

        public ProxySettings ProxySettings { get; set; }
        
        /// <summary>
        /// Created up front, so it is not null unless something sets it to null.
        /// </summary>
        public RedesignSettings RedesignSettings { get; set; } = new RedesignSettings();

        public string SelectedDms { get; set; }

        public string OtherSelectedDms { get; set; }

        public string DmsProgramPath { get; set; }

        /// <summary>
        /// XmlIgnore keeps it out of the XML, and the error flag on Obsolete makes any use of it
        /// fail to compile.
        /// </summary>
        [XmlIgnore]
        [Obsolete("Only one addres is in use", true)]
        public List<string> NextLoginAddressHistory { get; set; } = new List<string>();

        public EDeliveryOption DeliveryOption { get; set; }

        public string NewsFileCheckSum { get; set; } = string.Empty;

        public LocalSettings()
        {
            // A new configuration is created for each instance built.
            var config = NextShellConfig.Factory.Create(true);
            if (config.CatalogId == (int)EShellType.Lorlevex)
            {
                IsKdNameSwitched = true;
                IsDeleteNameCommaEnabled = true;
            }

            // MoveToZvp01OrBackup is the default for every catalogue but Vw, which gets
            // MoveToCustomerFolderOrBackup.
            ControlfileLoadPostAction = (int)EControlfileLoadPostAction.MoveToZvp01OrBackup;
            if (config.CatalogId == (int)EShellType.Vw)
            {
                ControlfileLoadPostAction = (int)EControlfileLoadPostAction.MoveToCustomerFolderOrBackup;
            }
        }

        public string StartupTrigger { get; set; }
    }
}
