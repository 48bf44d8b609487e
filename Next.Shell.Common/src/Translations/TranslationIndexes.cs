/*
 * Gives each interface text a fixed integer key and attaches an English fallback text to it
 * through DefaultValueAttribute from System.ComponentModel. A const field keeps only its int, so
 * the fallback text can be reached only by reading the attribute off the field through reflection,
 * not from the number alone. Callers pass these keys to LanguageManager.GetTranslation, as
 * NextShellArguments does for its status-bar texts. Keys for interface texts run from 1 to 128
 * without gaps, and environment names start at 1000.
 */
using System.ComponentModel;

namespace Next.Shell.Common.Translations
{
    /// <summary>
    /// Keys for interface texts; the DefaultValue attribute holds the fallback text used when no
    /// translation exists for a key.
    /// </summary>
    public static class TranslationIndexes
    {
        /// <summary>
        /// Numbers are lookup keys and must never be renumbered or reused, or stored translations
        /// will map to the wrong text.
        /// </summary>
        [DefaultValue("Settings")]
        public const int SettingsNST = 1;
        /// <summary>
        /// These fields are const, so each caller compiles the number itself into its own code. A
        /// changed value here reaches other assemblies only after they are rebuilt.
        /// </summary>
        [DefaultValue("About")]
        public const int AboutNST = 2;
        [DefaultValue("Exit")]
        public const int ExitNST = 3;
        [DefaultValue("NEXT")]
        public const int NextNST = 4;
        [DefaultValue("PL24")]
        public const int Pl24NST = 5;
        [DefaultValue("General")]
        public const int GeneralNST = 6;
        [DefaultValue("Next login Address")]
        public const int NextLoginAddressNST = 7;
        /// <summary>
        /// The slash belongs to one label text under one key, so both names in it are translated
        /// together as a single string.
        /// </summary>
        [DefaultValue("Company ID / partslink ID")]
        public const int CompanyPartslinkIDNST = 8;
        [DefaultValue("User name")]
        public const int UserNameNST = 9;
        [DefaultValue("Password")]
        public const int PasswordNST = 10;
        [DefaultValue("Save")]
        public const int SaveNST = 11;
        [DefaultValue("Cancel")]
        public const int CancelNST = 12;
        [DefaultValue("Minimize")]
        public const int MinimizeNST = 13;
        [DefaultValue("Maximize")]
        public const int MaximizeNST = 14;
        [DefaultValue("Restore")]
        public const int RestoreNST = 15;
        [DefaultValue("Close")]
        public const int CloseNST = 16;
        [DefaultValue("Add to NEXT Shopping Cart")]
        public const int AddToNextShoppingCartNST = 17;
        [DefaultValue("Back")]
        public const int BackNST = 18;
        [DefaultValue("Ok")]
        public const int OkNST = 19;
        [DefaultValue("Used products")]
        public const int UsedProductsNST = 20;
        [DefaultValue("Control file path")]
        public const int ControlFilePathNST = 21;
        [DefaultValue("Load on save")]
        public const int LoadOnSaveNST = 22;
        [DefaultValue("Forward")]
        public const int ForwardNST = 23;
        [DefaultValue("Print")]
        public const int PrintNST = 24;
        /// <summary>
        /// ShowDevToolsNST (25) and CloseDevToolsNST (128) are separate keys, so the open and close
        /// texts are translated independently even though they sit far apart in the list.
        /// </summary>
        [DefaultValue("Show Dev Tools")]
        public const int ShowDevToolsNST = 25;
        [DefaultValue("View Page Source")]
        public const int ViewSourceNST = 26;
        [DefaultValue("Customer Number")]
        public const int CustomerNumberNST = 27;
        [DefaultValue("Yes")]
        public const int YesNST = 28;
        [DefaultValue("No")]
        public const int NoNST = 29;
        [DefaultValue("Show Details")]
        public const int ShowDetailsNST = 30;
        [DefaultValue("Copy Details")]
        public const int CopyDetailsNST = 31;
        [DefaultValue("Ignore")]
        public const int IgnoreNST = 32;
        /// <summary>
        /// Keys 33 and 34 put a header and its message under separate keys, so each part is looked
        /// up and translated on its own.
        /// </summary>
        [DefaultValue("Update available")]
        public const int UpdateMessageConfirmationHeaderNST = 33;
        [DefaultValue("Do you want to install the update?")]
        public const int UpdateMessageConfirmationMessageNST = 34;
        [DefaultValue("The MILATIA Updater 2.0 is not installed or it's corrupted, the application will close.")]
        public const int UpdateErrorMessageNST = 35;
        [DefaultValue("Due to the changed settings the application needs to restart.")]
        public const int SettingsChangedRestarPromptNST = 36;
        [DefaultValue("SERVER")]
        public const int ServerNST = 37;
        [DefaultValue("Custom")]
        public const int CustomNST = 38;
        [DefaultValue("None")]
        public const int NoneNST = 39;
        [DefaultValue("NAME")]
        public const int NameNST = 40;
        [DefaultValue("DOMAIN")]
        public const int DomainNST = 41;
        [DefaultValue("USER")]
        public const int UserNST = 42;
        /// <summary>
        /// The square brackets are literal characters of the label. Only braces such as {0} act as
        /// placeholders when a text is passed through string.Format.
        /// </summary>
        [DefaultValue("SERVER[:PORT]")]
        public const int ServerPortNST = 43;
        [DefaultValue("AUTHENTICATION")]
        public const int AuthenticationNST = 44;
        [DefaultValue("Proxy-Settings")]
        public const int ProxySettingsNST = 45;
        [DefaultValue("Version")]
        public const int VersionNST = 46;
        [DefaultValue("Live")]
        public const int LiveNST = 47;
        [DefaultValue("Integration")]
        public const int IntegrationNST = 48;
        [DefaultValue("All rights reserved")]
        public const int AllRightReservedNST = 49;
        [DefaultValue("Select File")]
        public const int SelectFileNST = 50;
        [DefaultValue("Use Proxy-Server")]
        public const int UseProxyServerNST = 51;
        /// <summary>
        /// Keys 52 to 55 are separate message texts, one per failure case, and each is translated
        /// whole rather than built from parts.
        /// </summary>
        [DefaultValue("Bad request, please check your settings.")]
        public const int BadRequestMessageNST = 52;
        [DefaultValue("API version is not compatible with the current version of shell")]
        public const int ApiVersionIncompatibleMessageNST = 53;
        [DefaultValue("Unknown API error")]
        public const int UnknownApiErrorMessageNST = 54;
        [DefaultValue("User is not authorized to login on the selected system")]
        public const int NotAuthorizedMessageNST = 55;
        [DefaultValue("Login")]
        public const int LoginNST = 56;
        [DefaultValue("Enable auto login")]
        public const int AutoLoginNST = 57;
        [DefaultValue("Invalid login settings")]
        public const int InvalidLoginSettingsNST = 58;
        [DefaultValue("A new vehicle was found. Do you want to open it in a new worktask?")]
        public const int ControlFileChangeConfirmationMessageNST = 59;
        [DefaultValue("Invalid proxy settings")]
        public const int InvalidProxySettingsNST = 60;
        [DefaultValue("Other/No DMS")]
        public const int OtherDmsSystemNST = 61;
        [DefaultValue("Select Dms System")]
        public const int SelectDmsSystemNST = 62;
        /// <summary>
        /// DmsSystemErrorMessageNST and SelectDmsSystemNST (62) write "dms" in different casing.
        /// Texts are kept exactly as written, because lookups match the integer key and not the
        /// text.
        /// </summary>
        [DefaultValue("Please select a dms system")]
        public const int DmsSystemErrorMessageNST = 63;
        [DefaultValue("Order path")]
        public const int OrderPathNST = 64;
        [DefaultValue("Select folder")]
        public const int SelectFolderNST = 65;
        [DefaultValue("Reload")]
        public const int ReloadNST = 66;
        [DefaultValue("Stop load")]
        public const int StopLoadNST = 67;
        [DefaultValue("Undo")]
        public const int UndoNST = 68;
        [DefaultValue("Redo")]
        public const int RedoNST = 69;
        [DefaultValue("Cut")]
        public const int CutNST = 70;
        [DefaultValue("Copy")]
        public const int CopyNST = 71;
        [DefaultValue("Paste")]
        public const int PasteNST = 72;
        [DefaultValue("Delete")]
        public const int DeleteNST = 73;
        [DefaultValue("Select All")]
        public const int SelectAllNST = 74;
        [DefaultValue("Provide admininistrator privileges to complete the operation")]
        public const int AdminPrivilegesToCompleteNST = 75;
        [DefaultValue("Operation failed")]
        public const int OperationFailedNST = 76;
        [DefaultValue("Basket export settings")]
        public const int BasketExportSettingsNST = 77;
        [DefaultValue("Delete basket after confirmation")]
        public const int DeleteBasketAfterConfirmationNST = 78;
        /// <summary>
        /// Keys 78, 79 and 80 are three separate option texts, each with its own key and its own
        /// translation.
        /// </summary>
        [DefaultValue("Always delete basket after export")]
        public const int AlwaysDeleteBasketAfterExportNST = 79;
        [DefaultValue("Always keep basket after export")]
        public const int AlwaysKeepBasketAfterExportNST = 80;
        /// <summary>
        /// Non-breaking spaces keep words together when the message wraps; keep them when editing.
        /// </summary>
        [DefaultValue("Do\u00A0you\u00A0want\u00A0to\u00A0delete\u00A0the\u00A0basket after\u00A0export?")]
        public const int DeleteShoppingCartConfirmationNST = 81;
        [DefaultValue("Shop Number")]
        public const int ShopNumberNST = 82;
        [DefaultValue("Folder Picker")]
        public const int FolderPickerWindowTitleNST = 83;
        [DefaultValue("Add New")]
        public const int AddNewNST = 84;
        [DefaultValue("Selected Path")]
        public const int SelectedPathNST = 85;
        [DefaultValue("New Folder")]
        public const int NewFolderNST = 86;
        [DefaultValue("This PC")]
        public const int ThisPcNST = 87;
        [DefaultValue("The selected folder is write protected. Do you want to use it anyway?")]
        public const int WriteProtectedFolderNST = 88;
        [DefaultValue("Update")]
        public const int UpdateNST = 89;
        [DefaultValue("Catalogs")]
        public const int CatalogsNST = 90;
        [DefaultValue("Could not load user settings")]
        public const int FailedUserSettingsMessageNST = 91;
        [DefaultValue("Retry")]
        public const int RetryNST = 92;
        /// <summary>
        /// The trailing colon and space are part of the text, so any detail a caller appends
        /// follows directly after them. Keep the space when editing or translating.
        /// </summary>
        [DefaultValue("Retry failed: ")]
        public const int RetryFailedNST = 93;
        [DefaultValue("Connection error")]
        public const int ConnectionErrorNST = 94;
        /// <summary>
        /// Contains an XML newline entity, meant to be decoded where the text is placed into
        /// markup.
        /// </summary>
        [DefaultValue("Connection to the server could not be estabilished. &#x0a;Please check your internet connectivity and proxy settings or try again later.")]
        public const int ConnectionFailedNST = 95;
        [DefaultValue("Swap Sur-/Familyname during import")]
        public const int KdNameSwitchNST = 96;
        [DefaultValue("Do you want to close the application?")]
        public const int ApplicationCloseConfirmationNST = 97;
        [DefaultValue("Delivery options")]
        public const int DeliveryOptionsNST = 98;
        [DefaultValue("Order")]
        public const int OrderNST = 99;
        [DefaultValue("Personal delivery")]
        public const int PersonalDeliveryNST = 100;
        [DefaultValue("Order encoding")]
        public const int OrderEncodingNST = 101;
        [DefaultValue("Update failed")]
        public const int UpdateFailedNST = 102;
        /// <summary>
        /// This key and UpdateFailedNST (102) are independent of the earlier update texts 33 to 35,
        /// and each message has its own number.
        /// </summary>
        [DefaultValue("Update available. It will take more time than usual. The application will restart.")]
        public const int CustomInstallUpdateMessageNST = 103;
        [DefaultValue("Open Cache")]
        public const int OpenCacheNST = 104;
        [DefaultValue("Clear cache on startup")]
        public const int ClearCacheNST = 105;
        /// <summary>
        /// Keys 106 to 109 are read by NextShellArguments.ToObservableCollection for the /ts, /ts2,
        /// /noupdate and /sys switches. That list is built in the order /sys, /ts, /ts2, /noupdate,
        /// not by key number. With /sys and /noupdate on, system key "Live" and these default
        /// texts, the list is "System: Live" followed by the no-update warning.
        /// </summary>
        [DefaultValue("TS: per system")]
        public const int TSActivatedNST = 106;
        [DefaultValue("TS: per user")]
        public const int TS2ActivatedNST = 107;
        /// <summary>
        /// If GetTranslation returns null for key 109 below, ToObservableCollection formats with
        /// "{0}" instead. The status text then becomes the bare system key, for example "Live"
        /// rather than "System: Live".
        /// </summary>
        [DefaultValue("CAUTION: Application is not checking for updates!!!")]
        public const int NoUpdateActivatedNST = 108;
        /// <summary>
        /// Format string: {0} receives a value through string.Format.
        /// </summary>
        [DefaultValue("System: {0}")]
        public const int SysActivatedNST = 109;
        [DefaultValue("Delete commas from name during import")]
        public const int DeleteCommasDuringImportNST = 110;
        [DefaultValue("Program call-up interface")]
        public const int ProgramCallInterfaceNST = 111;
        /// <summary>
        /// Keys 112 and 113 differ only in the verb, delete versus empty, so a swap between them is
        /// easy to miss when editing.
        /// </summary>
        [DefaultValue("Delete controlfile after successful readout")]
        public const int DeleteControlfileNST = 112;
        [DefaultValue("Empty controlfile after successful readout")]
        public const int EmptyControlfileNST = 113;
        [DefaultValue("Hide included works from shopping cart export")]
        public const int HideIncludedWorksNST = 114;
        /// <summary>
        /// Keys 115 and 116 differ only in the noun, so check the name before using one in place of
        /// the other.
        /// </summary>
        [DefaultValue("Please select saved Shopping Number first!")]
        public const int PleaseSelectSavedShoppingNumberNST = 115;
        [DefaultValue("Please select saved Customer Number first!")]
        public const int PleaseSelectSavedCustomerNumberNST = 116;
        [DefaultValue("Error occured at catalog system initialization!!! Please select again the catalog systems and update the application!")]
        public const int MissingCatalogErrorMessageNST = 117;
        [DefaultValue("Missing catalogs")]
        public const int MissingCatalogTitelNST = 118;
        [DefaultValue("New version available !!!")]
        public const int NewVersionAvailableNST = 119;
        [DefaultValue("Please enable https access to 'https://updates.example'. This URL will be used for updates in the future.")]
        public const int EnableUpdaterHttpsAccessMessageNST = 120;
        [DefaultValue("Remind me next week")]
        public const int RemindMeMessageNST = 121;
        [DefaultValue("Network")]
        public const int NetworkNST = 122;
        /// <summary>
        /// LiveTestNST and IntegrationTestNST (126) are separate keys from LiveNST (47),
        /// IntegrationNST (48) and the environment keys DevNST and TestNST, so each of these texts
        /// is translated on its own.
        /// </summary>
        [DefaultValue("LIVE Test")]
        public const int LiveTestNST = 123;
        [DefaultValue("News")]
        public const int NewsNST = 124;
        [DefaultValue("Don't show again!")]
        public const int DontShowAgainNST = 125;
        [DefaultValue("Integration test")]
        public const int IntegrationTestNST = 126;
        [DefaultValue("Use National Code search")]
        public const int UseNationalCodeNST = 127;
        /// <summary>
        /// Interface keys are consecutive from 1 to 128, so the next interface text takes 129.
        /// Values at or above 1000 belong to the environment range.
        /// </summary>
        [DefaultValue("Close Dev Tools")]
        public const int CloseDevToolsNST = 128;

        /// <summary>
        /// Environment names sit in a separate range from 1000 so new interface texts can be added
        /// below without collisions.
        /// </summary>
        [DefaultValue("Dev")]
        public const int DevNST = 1000;
        /// <summary>
        /// The environment range holds 1000 and 1001 so far, so a further environment name would
        /// take 1002.
        /// </summary>
        [DefaultValue("Test")]
        public const int TestNST = 1001;
    }
}
