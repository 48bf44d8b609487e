/*
 * Represents one catalog system in the shell. The constructor builds a per-catalog logger,
 * configuration, browser event bridge, shell metadata and tab. Once CreateServiceControllersAsync
 * supplies settings, it picks a web controller and may log in automatically. That call must come
 * before anything that reads the cached catalog and general settings, ServiceController or
 * ElasticLogger, including the UpdateServiceController overloads and the language handler. Browser
 * events and redesign export events are re-raised here with this object as sender, so view code
 * subscribes only to this class. Login state is held solely in LoginUrl.
 */
using MILATIA.WPF.Controls.CustomControls.TabControl.Structure;
using Microsoft.Win32;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.CefJsObjects;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Interfaces;
using Next.Shell.WebClient.Types.RedesignCatalog;
using Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings;
using Next.Shell.ViewModel.Update;
using Next.Shell.WebClient.Types.NextCatalog;
using Next.Shell.WebClient.Types.NextCatalog.Authority;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using TM.NutShell.Common.CefBrowser.Events;
using TM.NutShell.Common.Events;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;
using DictionaryExtensions = Next.Shell.Common.Extensions.DictionaryExtensions;
using ElasticNextClient = Next.Shell.WebClient.Types.NextCatalog.ElasticNextClient;
using XLanguageManager = Next.Shell.Common.Translations.LanguageManager;
using NextClient = Next.Shell.WebClient.Types.NextCatalog.NextClient;
using NextController = Next.Shell.WebClient.Types.NextCatalog.NextController;
using NextControllerParameters = Next.Shell.WebClient.Types.NextCatalog.NextControllerParameters;
using NextTmJSEvents = Next.Shell.Common.CefJsObjects.NextTMJSEvents;
using NextTmJSShellMeta = Next.Shell.Common.CefJsObjects.NextTMJSShellMeta;
using System.Reflection;
using TM.NutShell.Common.Configuration;

namespace Next.Shell.ViewModel.Startup
{
    public sealed class CatalogSystem
    {

        #region Events
        /// <summary>
        /// Raised through RaiseLogin, and by a logout of a non-universal catalog with a null
        /// payload and false.
        /// </summary>
        public event EventHandler<LoginEventArgs> Login;
        public event EventHandler HandleLoginLogout;
        public event EventHandler UpdateStatusBar;
        public event EventHandler<GenericEventArgs<string>> ExportShoppingBasket;
        public event EventHandler LanguageChanged;

        public event EventHandler<BeforeExportBasketArgs> BeforeExportBasket;

        public event EventHandler AfterExportBasket;

        public event EventHandler<string> DownloadAndExecute;
        #endregion Events

        #region Properties
        /// <summary>
        /// Set from the catalog settings when the controllers are created, and updated by browser
        /// language changes.
        /// </summary>
        public short CurrentLanguageId { get; private set; }

        public CatalogInfo Info { get; }
        public INextShellConfiguration Config { get; }

        public IController ServiceController { get; private set; }
        public ITracer Logger { get; }
        public ITracer ElasticLogger { get; private set; }
        public ISettingsController SettingsController { get; private set; }
        public IRegistryController RegistryController { get; private set; }
        public NextTmJSEvents ServiceEvents { get; private set; }

        public NextTmJSShellMeta ShellMeta { get; private set; }

        /// <summary>
        /// Stays null for ghost instances, which get no tab.
        /// </summary>
        public CustomTabItem TabItem { get; private set; }
        
        /// <summary>
        /// A non-empty value means logged in; it is cleared on failed autologin and on logout.
        /// </summary>
        public string LoginUrl { get; set; }
        #endregion Properties

        public CatalogSystem(CatalogInfo catalogInfo, string logPath, bool isInTerminalServerMode, bool isGhost = false)
        {
            Info = catalogInfo;

            // The trace source is named after the wholesaler and catalog, so log entries from
            // several catalogs can be told apart.
            Logger = new ShellLogger(
                logPath,
                new TraceSource($"{catalogInfo.WholesalerName} - {catalogInfo.CatalogName}"),
                isInTerminalServerMode);

            // A ghost instance has no configuration, so members that read Config cannot be used on
            // it.
            Config = isGhost ? null
                : new NextShellConfiguration(catalogInfo.GetLocalConfigFile()) { Id = catalogInfo.Id.ToString() };

            // Handlers are attached before the metadata is read, so a failure there does not leave
            // the browser events unwired.
            ServiceEvents = new NextTmJSEvents();
            ServiceEvents.LanguageChange += OnLanguageChange;
            ServiceEvents.ExportShoppingBasket += OnExportShoppingBasket;
            ServiceEvents.NextShellLogout += OnLogout;

            // A failure reading registry or environment data is only logged, and ShellMeta stays
            // null.
            try
            {
                ShellMeta = GetJSMetaObject();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            if (!isGhost)
            {
                TabItem = new CustomTabItem { Header = Info.CatalogName };
            }
        }

        #region Create Controllers

        public async Task CreateServiceControllersAsync(ISettingsController settingsController)
        {
            SettingsController = settingsController;
            // Catalog settings are looked up by the configuration's Id, which the constructor set
            // from the catalog id.
            catalogSettings = (ICatalogSettings) SettingsController.Settings.GetSettings(((ShellConfiguration)Config).Id);
            generalSettings = SettingsController.Settings.GetSettings<GeneralSettings>();
            CurrentLanguageId = catalogSettings.LanguageId;
            // CreateController reads the settings fields assigned just above, so this order must
            // hold.
            ServiceController = CreateController(catalogSettings.SelectedSystemUrl);
            // The remote logger posts to the log path of the selected system, through the proxy
            // configured for that URL.
            ElasticLogger = new ElasticNextClient(Info,
                SettingsController,
                new NextClient(catalogSettings.SelectedSystemUrl, "/log/",
                    generalSettings.Proxy.GetWebProxy().GetProxy(catalogSettings.SelectedSystemUrl)));

            // Autologin runs only when it is enabled and both user and password are non-blank;
            // otherwise LoginUrl keeps its previous value.
            if (catalogSettings.IsAutoLoginEnabled
                && !string.IsNullOrWhiteSpace(catalogSettings.User)
                && !string.IsNullOrWhiteSpace(catalogSettings.Password))
            {
                try
                {
                     LoginUrl = await ServiceController.LoginAsync(catalogSettings.User, catalogSettings.Password, catalogSettings.CustomerNumber, catalogSettings.TraderId);

                    // An empty result counts as not logged in, so no metadata is sent.
                    if (!string.IsNullOrEmpty(LoginUrl))
                    {
                        // This inner catch keeps a failed metadata upload, including a controller
                        // that is not an ILogController, from undoing a successful login.
                        try
                        {
                            await (ServiceController as ILogController).LogShellMetaData(ShellMeta);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any login exception is treated as logged out and written to both the local
                    // and the remote log.
                    LoginUrl = string.Empty;
                    var message = $"Autologin failed, Exception: {ex}";
                    Logger.Error(message);
                    ElasticLogger.Error(message);
                }
            }
        }

        /// <summary>
        /// Replaces the whole controller, which rereads configuration, proxy and stored credentials
        /// for the new host.
        /// </summary>
        public void UpdateServiceController(string host)
        {
            ServiceController = CreateController(host);
        }

        public void UpdateServiceController(string user, string password, string customerNumber, int? traderId)
        {
            // The current controller must implement INextController, or the cast throws; only the
            // credentials change, and the host and clients stay.
            var controller = (INextController)ServiceController;
            controller.Parameters.Authority = GetAuth(user, password, customerNumber, traderId);
        }

        public void SetRegistryController(IRegistryController controller)
        {
            RegistryController = controller;
        }

        public bool IsLoggedIn()
        {
            return !string.IsNullOrEmpty(LoginUrl);
        }
        
        /// <summary>
        /// Redesign catalogs get a RedesignContoller whose export events are relayed; other
        /// catalogs get a NextController with separate login and service clients.
        /// </summary>
        private IController CreateController(string host, bool isInfiniteTimeoutEnabled = false)
        {
            if (Config.IsRedesign)
            {
                var redesignController = new RedesignContoller(new RedesignControllerParameters
                {
                    CatalogInfo = Info,
                    CurrentLanguageId = CurrentLanguageId,
                    RedesignHostUrl = host,
                    Config = Config,
                    SettingsController = SettingsController,
                    Logger = Logger
                });

                // These subscriptions route redesign export notifications to BeforeExportBasket
                // and AfterExportBasket.
                redesignController.BeforeExportBasketCompleted += OnBeforeExportBasketCompleted;
                redesignController.AfterExportBasketCompleted += OnAfterExportBasketCompleted;

                return redesignController;
            }

            // The proxy is resolved for the given host, so a host change can pick a different
            // proxy.
            var proxy = generalSettings.Proxy.GetWebProxy().GetProxy(host);
            // The language id is copied into the parameters at creation; later changes reach the
            // controller through SetAcceptLanguage.
            return new NextController(new NextControllerParameters
            {
                Host = host,
                LoginClient = new NextClient(host, LoginV1, proxy, isInfiniteTimeoutEnabled),
                DmsClient = new NextClient(host, GsiV1, proxy, isInfiniteTimeoutEnabled),
                Authority = GetAuth(catalogSettings),
                CurrentLanguageId = CurrentLanguageId,
                Logger = Logger
            },
            SecurityProtocolType.Tls12, SettingsController);
        }

        private IAuthority GetAuth(string user, string password, string customerNumber, int? traderId)
        {
            // Catalog id "6" gets CalteVexAuth, which receives no auth id, language or trader id.
            if (Config.CatalogId == WMCatId)
            {
                return new CalteVexAuth(user, password, customerNumber);
            }
            else
            {
                return new SolmevikAuth(user, password, customerNumber, Config.AuthId, CurrentLanguageId, traderId);
            }
        }

        /// <summary>
        /// Builds the authority from the stored credentials, taking the same catalog-id branch as
        /// the explicit overload.
        /// </summary>
        private IAuthority GetAuth(ICatalogSettings catalogSettings)
        {
            return GetAuth(catalogSettings.User,
                           catalogSettings.Password,
                           catalogSettings.CustomerNumber,
                           catalogSettings.TraderId);
        }

        #endregion Create Controllers

        #region Event Helpers

        public void RaiseLogin(LoginEventArgs e)
        {
            Login?.Invoke(this, e);
        }

        public void RaiseHandleLoginLogout()
        {
            HandleLoginLogout?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseUpdateStatusBar()
        {
            UpdateStatusBar?.Invoke(this, EventArgs.Empty);
        }

        private static readonly string WMCatId = "6";
        /// <summary>
        /// The login and service client paths are joined to the host given to CreateController.
        /// </summary>
        private static readonly string LoginV1 = "/data/TM.Next.Authority/api/shell/login/v1/";
        private static readonly string GsiV1 = "/data/TM.Next.Dms/api/portal/service/v1/Gsi/";
        /// <summary>
        /// Both settings fields are null until CreateServiceControllersAsync assigns them.
        /// </summary>
        private ICatalogSettings catalogSettings;
        private IGeneralSettings generalSettings;

        #endregion Event Helpers

        /// <summary>
        /// Returns the key whose localized URL equals the selected system URL. When no entry
        /// matches, the default pair's key is returned.
        /// </summary>
        public string GetSystemAddresKey()
        {
            var urls = Config.Urls.ToLocalizedDictionary(XLanguageManager.Instance);
            return urls.FirstOrDefault(x => x.Value == catalogSettings.SelectedSystemUrl).Key;
        }

        private void OnLanguageChange(object sender, LanguageChangeEventArgs e)
        {
            try
            {
                // A blank value goes to the catch below, so it is logged and nothing changes.
                if (string.IsNullOrWhiteSpace(e.Value))
                {
                    throw new ArgumentNullException("Language Id recieved Value is null");
                }

                // short.Parse also fails on text such as "abc" or a number above 32767; these also
                // end in the catch before any state changes. For "3", both the catalog setting and
                // CurrentLanguageId become 3.
                var langId = short.Parse(e.Value);
                catalogSettings.LanguageId = langId;
                CurrentLanguageId = langId;

                // Only non-universal catalogs switch the application language and store it in the
                // general settings.
                if (!Info.IsUniversal)
                {
                    XLanguageManager.Instance.SetLanguage(langId);
                    generalSettings.LanguageId = langId;
                }

                // If this throws, the stored language ids are already updated, but LanguageChanged
                // is not raised.
                ServiceController.SetAcceptLanguage(CurrentLanguageId);
                RaiseLanguageChanged();
            }
            catch (Exception ex)
            {
                ElasticLogger.Error(ex);
                Logger.Error(ex);
            }
        }

        public void RaiseLanguageChanged()
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Relays the browser's export request with this object as sender.
        /// </summary>
        private void OnExportShoppingBasket(object sender, GenericEventArgs<string> e)
        {
            ExportShoppingBasket?.Invoke(this, e);
        }

        /// <summary>
        /// Clearing LoginUrl makes IsLoggedIn return false before subscribers react.
        /// </summary>
        private void OnLogout(object sender, EventArgs e)
        {
            LoginUrl = string.Empty;

            // Universal catalogs use the combined login/logout handler; others receive a Login
            // event that carries no data and false.
            if (Info.IsUniversal)
            {
                RaiseHandleLoginLogout();
            }
            else
            {
                RaiseLogin(new LoginEventArgs(null, false));
            }

        }

        /// <summary>
        /// Collects version and hardware details sent as shell metadata after a successful
        /// autologin; any exception propagates to the constructor.
        /// </summary>
        private NextTmJSShellMeta GetJSMetaObject()
        {
            var updaterClientVersion = NextShellUpdateContext.Instance.GetUpdaterClientRegistryVersion();
            // Reads the name of the first CPU from the hardware description key under the local
            // machine hive.
            var processorName = RegistryExtensions.Read<string>(Registry.LocalMachine, "HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0", "ProcessorNameString");
            // PROCESSOR_ARCHITEW6432 is set only for a 32-bit process running on a 64-bit Windows.
            var is64CPUInstalled = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            // Uses the version of the process's entry assembly, not this library's version.
            var nextShellVersion = Assembly.GetEntryAssembly().GetName().Version;

            return new NextTmJSShellMeta
            {
                NextShellVersion = nextShellVersion.ToString(),
                OSVersion = Environment.OSVersion.Version.ToString(),
                SystemPlatform = processorName,
                Is64bitCpu = string.IsNullOrEmpty(is64CPUInstalled),
                MILATIAUpdaterV2ClientVersion = updaterClientVersion.GetClientVersion(),
                MILATIAUpdaterV2ServiceVersion = updaterClientVersion.GetServiceVersion(),
                Catalog = $"{Info.CatalogName} (Universal)"
            };
        }

        /// <summary>
        /// Relays the redesign controller's event, with this object as sender and the same
        /// arguments.
        /// </summary>
        private void OnBeforeExportBasketCompleted(object sender, BeforeExportBasketArgs e)
        {
            BeforeExportBasket?.Invoke(this, e);
        }

        private void OnAfterExportBasketCompleted(object sender, EventArgs e)
        {
            AfterExportBasket?.Invoke(this, e);
        }

        /// <summary>
        /// Public so it can be attached directly as a handler; it forwards the address unchanged to
        /// DownloadAndExecute subscribers.
        /// </summary>
        public void OnDownloadAndExecute(object sender, string supportToolAddress)
        {
            DownloadAndExecute?.Invoke(this, supportToolAddress);
        }
    }
}
