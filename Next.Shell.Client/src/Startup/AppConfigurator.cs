/*
 * Builds the client's startup state: it reads app settings, fetches the catalog list from the
 * config service, matches it against local catalog configs, and creates one CatalogSystem per
 * match, or a single ghost system when nothing matches. ConfigureAsync is the entry point and runs
 * argument parsing, the catalog fetch and the old config load in parallel. It then creates the
 * logger, registry controller and settings controller in that order, because each needs the log
 * path and display name chosen earlier. The Catalog_* and language handlers run on the UI
 * dispatcher and swap a tab's content between a browser control and login UI. CheckNews,
 * UpdateNextShell and GetUpdaterId read Cache, Arguments, SettingsController and NextShellLogger,
 * so they are only usable after ConfigureAsync has set them.
 */
using Microsoft.Win32;
using Next.Shell.Common.CommandLine;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.ViewModel;
using Next.Shell.ViewModel.Parameters;
using Next.Shell.ViewModel.Startup;
using Next.Shell.ViewModel.Update;
using Next.Shell.View;
using Next.Shell.View.ChromiumBrowserUserControls;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Types;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using MILATIA.WPF.Service;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Enums;
using System.Threading.Tasks;
using System.Configuration;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;
using TM.NutShell.Common.CefBrowser;
using TM.NutShell.Common.CefBrowser.Constants;
using TM.NutShell.Common.Controls;
using TM.NutShell.Common.Configuration;
using System.Windows;
using System.Windows.Threading;

namespace Next.Shell.Client.Startup
{
    /// <summary>
    /// Its properties are filled by ConfigureAsync; until that call has completed they are null or
    /// false.
    /// </summary>
    public class AppConfigurator
    {
        /// <summary>
        /// Raised once, after the catalog systems exist and before any logger or settings are
        /// created; any handler that sets IsStartupInvalid makes ConfigureAsync return false.
        /// </summary>
        public event EventHandler<InvalidStartupEventArgs> ValidateStartup;

        public NextShellArguments Arguments { get; private set; }
        /// <summary>
        /// Real systems are keyed by their catalog Id as a string; the ghost system is stored under
        /// string.Empty.
        /// </summary>
        public IDictionary<string, CatalogSystem> Cache { get; private set; }
        public bool IsInTerminalServerMode { get; private set; }
        /// <summary>
        /// Starts from the IsUniversal app setting and is then overwritten by the IsUniversal flag
        /// of each matched catalog.
        /// </summary>
        public bool IsUniversalNextShell { get; private set; }
        public IRegistryController NextShellRegistryController { get; private set; }
        public ISettingsController SettingsController { get; private set; }
        public IShellConfigController ConfigServiceController { get; private set; }
        public ITracer NextShellLogger { get; private set; }
        public IEnumerable<CatalogInfo> CatalogInfos { get; private set; }
        /// <summary>
        /// True when no local config matched a fetched catalog; ghost startup gets no registry
        /// controller, never saves settings and returns early from ConfigureAsync.
        /// </summary>
        public bool IsGhostSystem { get; private set; }

        /// <summary>
        /// Relative path appended to the Host app setting to form the config service request URI.
        /// </summary>
        private static readonly string ShellConfigV1 = "data/TM.Next.Authority/api/shell/login/v1/";

        /// <summary>
        /// Returns false only when ValidateStartup marks startup invalid; the catalog fetch can
        /// instead end the process if the user cancels the connection dialog.
        /// </summary>
        public async Task<bool> ConfigureAsync(SplashWindowDataContext splashWindowDataContext)
        {
            // Registered before anything loads CefSharp types, so those assemblies resolve through
            // CefSharpAssemblyEventHandler.
            AppDomain.CurrentDomain.AssemblyResolve += CefSharpAssemblyEventHandler;

            IsUniversalNextShell = false;

            // A missing or unparsable setting leaves the flag false.
            if (Boolean.TryParse(ConfigurationManager.AppSettings["IsUniversal"], out var isUniversalNextShell))
            {
                IsUniversalNextShell = isUniversalNextShell;
            }

            // The OS UI language is only the first choice; the saved GeneralSettings language
            // replaces it further down when the two differ.
            var languageId = LanguageManager.Instance.GetLangaugeId(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            LanguageManager.Instance.SetLanguage(languageId);

            Cache = new Dictionary<string, CatalogSystem>();

            var commandline = Environment.GetCommandLineArgs();

            var configDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
            var configFilename = ConfigurationManager.AppSettings["CatalogConfigName"];

            // Loaded before the tasks start, because the catalog fetch needs the proxy.
            ProxySettings proxySettings = Next.Shell.Common.Settings.SettingsController.LoadProxySettings();
            Task<NextShellArguments> shellArgumentsTask = GetArgumentsAsync(commandline);
            Task<IEnumerable<CatalogInfo>> catalogInfosTask = GetCatalogInfoListAsync(proxySettings);
            Task<NextShellConfig> oldConfigurationTask = GetOldConfigurationAsync(configDir, configFilename);

            // All three tasks are started before this await, so they run concurrently; the catalog
            // task loops internally and only finishes with a list.
            await Task.WhenAll(shellArgumentsTask, catalogInfosTask, oldConfigurationTask);

            Arguments = shellArgumentsTask.Result;
            // Either terminal flag turns on terminal-server mode for every logger and system
            // created below.
            IsInTerminalServerMode = Arguments.IsTerminalEnabled || Arguments.IsTerminalEnabled2;
            // Where is deferred, so the filter is re-run and reads the current
            // IsUniversalNextShell each time CatalogInfos is enumerated. A catalog found through
            // it already has IsUniversal equal to the flag, so the assignments at 109 and 135
            // leave the value unchanged.
            CatalogInfos = catalogInfosTask.Result.Where(c => c.IsUniversal == IsUniversalNextShell); // Create systems based on requested universal/normal CImodules
            var oldNextShellConfig = oldConfigurationTask.Result;
            var logDir = ConfigurationManager.AppSettings["LogDir"];
            var logPath = string.Empty;
            var systemDisplayName = string.Empty;
            CatalogSystem catalogSystem = null;
            using (BackCompatibility backCompatibility = new BackCompatibility())
            {
                // Receives every filtered catalog and the no-update flag before the local configs
                // directory is enumerated below.
                backCompatibility.Run(CatalogInfos, Arguments.IsNoUpdateEnabled);
                foreach (var localCatalog in backCompatibility.LocalConfigs(backCompatibility.LocalConfigsDir))
                {
                    // Part 0 is compared with the wholesaler name and part 1 with the catalog
                    // name, both trimmed; SingleOrDefault throws if two fetched catalogs share the
                    // same pair.
                    string[] localCatalogParts = localCatalog.GetLocalConfigParts();
                    var catalogInfo = CatalogInfos.SingleOrDefault(c => c.WholesalerName == localCatalogParts[0].Trim() && c.CatalogName == localCatalogParts[1].Trim());
                    if (catalogInfo != null)
                    {
                        systemDisplayName = catalogInfo.SystemDisplayName;
                        // A relative log path built from a fixed folder, the catalog's display
                        // name and the LogDir setting; the last matched catalog's values are the
                        // ones used after the loop.
                        logPath = Path.Combine("MILATIA Gmbh", systemDisplayName, logDir);
                        var catalogId = catalogInfo.Id;
                        var catalogIdString = catalogId.ToString();
                        IsUniversalNextShell = catalogInfo.IsUniversal;
                        // The last argument false marks a real, non-ghost system.
                        catalogSystem = new CatalogSystem(catalogInfo, logPath, IsInTerminalServerMode, false);
                        // An indexer assignment, so a second local config with the same catalog Id
                        // replaces the earlier entry instead of throwing.
                        Cache[catalogIdString] = catalogSystem;
                        if (IsUniversalNextShell)
                        {
                            // hook up event for online / offline handling
                            catalogSystem.HandleLoginLogout += Catalog_HandleLoginLogout;
                        }
                        else
                        {
                            // Non-universal systems log in through a modal dialog, handled in
                            // Catalog_Login.
                            catalogSystem.Login += Catalog_Login;
                        }
                        catalogSystem.LanguageChanged += OnLanguageChanged;
                    }
                }
            }

            // catalogSystem holds the last matched system, so it is null only when no local config
            // matched.
            IsGhostSystem = catalogSystem == null;
            if (IsGhostSystem)
            {
                // Create Ghost system
                var catalogInfo = CatalogInfos.FirstOrDefault(c => c.WholesalerName == "Solmevik" && c.CatalogName == "TM NEXT");
                systemDisplayName = catalogInfo.SystemDisplayName;
                logPath = Path.Combine("MILATIA Gmbh", systemDisplayName, logDir);
                var catalogId = catalogInfo.Id;
                var catalogIdString = catalogId.ToString();
                IsUniversalNextShell = catalogInfo.IsUniversal;
                // The last argument true marks the ghost system.
                catalogSystem = new CatalogSystem(catalogInfo, logPath, IsInTerminalServerMode, true);
                Cache[string.Empty] = catalogSystem;
            }

            // Checked before the logger exists, so returning false here leaves NextShellLogger and
            // SettingsController unset.
            if (RaiseValidateStratup()) return false;
            NextShellLogger = new ShellLogger(logPath, new TraceSource("NextShell"), IsInTerminalServerMode);

            if (!IsGhostSystem)
            {
                // Only real systems get a registry controller; the ghost path returns before the
                // loop at 207 would hand it out.
                IRegistryController registryController = await GetRegistryControllerAsync(logPath, catalogSystem.Info.SystemDisplayName);
                NextShellRegistryController = registryController;
            }

            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Unlike logPath, these directories are absolute, under the user's roaming application
            // data folder.
            var settingsDir = Path.Combine(appData, Log.MILATIAGmbh, systemDisplayName, logDir, "UserSettings");
            var proxySettingsDir = Path.Combine(appData, Log.MILATIAGmbh, systemDisplayName, "ProxySettings");
            ITracer settingsLogger = new ShellLogger(logPath, new TraceSource("Settings"), IsInTerminalServerMode);
            // Only non-universal startups try to convert older settings into the new controller.
            if (!IsUniversalNextShell)
            {
                // mapping of old settings. Old settings are deleted.

                try
                {
                    using (var mapper = new SettingsManagerMapper(settingsDir, proxySettingsDir))
                    {

                        // If Map throws, SettingsController stays null and the block at 172 builds
                        // a fresh controller.
                        SettingsController = mapper.Map(Cache.Values, settingsLogger);
                    }
                    // The old settings directory is removed once mapping has succeeded; a ghost
                    // startup keeps the result in memory only.
                    settingsDir.SafeDelete();
                    if (!IsGhostSystem) SettingsController.Save();
                }
                catch (Exception)
                {
                }
            }

            // Reached for universal startups, or when mapping failed before assigning a
            // controller.
            if (SettingsController == null)
            {
                // The ghost system passes no catalog configs, so only general settings are
                // handled.
                SettingsController = new SettingsController(new SettingsControllerParameters(settingsDir, proxySettingsDir, IsGhostSystem ? null : Cache.Values.Select(c => c.Config), settingsLogger));
                // Subscribed before Load so a failed load can show its message dialog.
                SettingsController.LoadSettingsFailed += OnLoadSettingsFailed;
                SettingsController.Load();
                if (!IsGhostSystem) SettingsController.Save();
            }

            // Applies the proxy read at the very start to the loaded settings.
            SettingsController.UpdateProxy(proxySettings);

            // Example: an English OS with German saved in settings switches the language here;
            // equal ids skip the call.
            var settingsLanguageId = SettingsController.Settings.GetSettings<GeneralSettings>().LanguageId;
            if (settingsLanguageId != languageId)
            {
                LanguageManager.Instance.SetLanguage(settingsLanguageId);
            }

            // Ghost startup stops here, with no cache cleanup, update check, service controllers,
            // browser engine start or login.
            if (IsGhostSystem) return true;

            // The browser cache folders are deleted before CefSharp is started below, while
            // nothing holds them open.
            if (SettingsController.Settings.GetSettings<GeneralSettings>().IsClearCacheEnabled)
            {
                // Clean up cache directory
                CefSharpConstants.CachePath.SafeDeleteDir(NextShellLogger);
                CefSharpConstants.GPUCache.SafeDeleteDir(NextShellLogger);
            }

            // Update Istall can be called since first catalogSystem has a config
            try
            {
                // May end the process when an update is applied; any exception is only logged and
                // startup continues.
                CheckOSVersion();
            }
            catch (Exception exeption)
            {
                NextShellLogger.Error(exeption);
            }

            // Systems are prepared one after another, each sharing the same registry and settings
            // controllers.
            foreach (var system in Cache.Values)
            {
                system.SetRegistryController(NextShellRegistryController);
                await system.CreateServiceControllersAsync(SettingsController);
            }

            // Conveinent code - autologin enabled
            if (!IsUniversalNextShell == true)
            {
                ICatalogSettings settingsItem = (ICatalogSettings)catalogSystem.SettingsController.Settings.GetSettings(catalogSystem.Info.Id.ToString());
                ServiceManager.GetService<IViewService>().SetWindowVisibility(splashWindowDataContext, false);
                catalogSystem.RaiseLogin(new LoginEventArgs(Arguments, false));
            }

            // Picks the browser subprocess from the folder that matches the process bitness.
            var browserSubProcessPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                Environment.Is64BitProcess ? "cef_x64" : "cef_x86",
                "CefSharp.BrowserSubprocess.exe");
            string cefSharpUpdaterId = GetUpdaterId();
            // A terminal-server switch on the raw command line replaces the updater id with a new
            // GUID on each start.
            if (Environment.CommandLine.Contains("/ts") || Environment.CommandLine.Contains("/ts2"))
            {
                cefSharpUpdaterId = Guid.NewGuid().ToString();
            }
            // Cef settings are static so it should be called only once.
            // Otherwise an exception will be thrown
            CefSharpBrowser.OnCefSharpStart(
                browserSubProcessPath,
                SettingsController.Settings.GetSettings<GeneralSettings>().Proxy.MILATIAWebProxy,
                cefSharpUpdaterId, true);

            // Universal catalogues log in in their tabs: each tab shows its browser (after the
            // autologin) or its login.
            if (IsUniversalNextShell)
            {
                // Runs after CefSharp has started, since the handler may create browser controls
                // in each tab.
                foreach (var system in Cache.Values)
                {
                    system.RaiseHandleLoginLogout();
                }
            }

            return true;
        }

        /// <summary>
        /// Hashes ReleaseNotes.nnt from the current working directory with MD5 and shows the news
        /// dialog when the hash differs from the stored one. Needs NextShellLogger and
        /// SettingsController to be set.
        /// </summary>
        public void CheckNews()
        {
            string checkSum = string.Empty;
            if (File.Exists("ReleaseNotes.nnt"))
            {
                try
                {
                    using (FileStream fs = File.OpenRead("ReleaseNotes.nnt"))
                    {
                        using (MD5 md5 = MD5.Create())
                        {
                            // BitConverter renders each hash byte as two hex digits; the string is
                            // lowercased before it is stored or compared.
                            checkSum = BitConverter.ToString(md5.ComputeHash(fs)).Replace(" - ", string.Empty).ToLower();
                        }
                    }
                }
                catch (Exception ex)
                {
                    NextShellLogger.Error(ex);
                }
            }

            // Stays empty when the file is missing or could not be read, and then no dialog is
            // shown.
            if (!string.IsNullOrEmpty(checkSum))
            {
                var generalSettings = SettingsController.Settings.GetSettings<GeneralSettings>();
                // A null stored checksum counts as different, so the dialog appears on the first
                // run.
                if (!(generalSettings.NewsFileCheckSum?.Equals(checkSum) ?? false))
                {
                    var newsViewModel = new NewsWindowViewModel();
                    var viewService = ServiceManager.GetService<IViewService>();
                    viewService.OpenDialogInParent(newsViewModel, null, null, null);
                    // The checksum is stored only when the user ticks the hide option, so
                    // otherwise the dialog shows again next time.
                    if (newsViewModel.IsHideNewsChecked)
                    {
                        generalSettings.NewsFileCheckSum = checkSum;
                        SettingsController.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the shared update context from the first cached system, which must exist because
        /// First throws on an empty Cache.
        /// </summary>
        public void UpdateNextShell(bool isForceUpdate = false)
        {
            var systemDisplayName = Cache.First().Value.Info.SystemDisplayName;

            try
            {
                NextShellUpdateContext.Instance.SettingsController = SettingsController;
                NextShellUpdateContext.Instance.NextShellUpdaterId = GetUpdaterId();
                NextShellUpdateContext.Instance.NextShellApplicationId = Cache.First().Value.Config.ApplicationId;
                NextShellUpdateContext.Instance.NextShellSystemDisplayName = systemDisplayName;
                // A forced update ignores the no-update command-line flag.
                if (isForceUpdate || !Arguments.IsNoUpdateEnabled)
                {
                    // Passes the program's arguments, without the executable path at index 0,
                    // joined by spaces. When Update returns true, a forced call returns to its
                    // caller and any other call ends the process with exit code 0.
                    if (NextShellUpdateContext.Instance.Update(NextShellLogger, string.Join(" ", Environment.GetCommandLineArgs().Skip(1)), false, isForceUpdate))
                    {
                        if (isForceUpdate)
                        {
                            return;
                        }
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure shows translated message 102 with the system name and is then
                // logged.
                var m = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(102),
                    true, false, false, false, null, systemDisplayName);

                ServiceManager.GetService<IViewService>().OpenDialog(m, null);

                NextShellLogger.Error(ex);
            }
        }


        /// <summary>
        /// Returns null when the first cached system has no Config.
        /// </summary>
        public string GetUpdaterId()
        {
            string updaterId = Cache.Values.First().Config?.UpdaterId;
            return updaterId;
        }

        /// <summary>
        /// With no subscribers the flag is never set, so the method returns false.
        /// </summary>
        protected virtual bool RaiseValidateStratup()
        {
            var e = new InvalidStartupEventArgs();
            ValidateStartup?.Invoke(this, e);
            return e.IsStartupInvalid;
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the raising thread until the UI work is done. The login dialog
        /// is modal and shown only when the system is not yet logged in; the browser tab is rebuilt
        /// in both cases.
        /// </summary>
        private void Catalog_Login(object sender, LoginEventArgs e)
        {
            var catalogSystem = (CatalogSystem)sender;
            Application.Current.Dispatcher.Invoke(() =>
            {
                LoginWindowDataContext loginWindowViewModel = null;
                // skip Login, if we are already logged in
                if (!catalogSystem.IsLoggedIn())
                {
                    loginWindowViewModel = new LoginWindowDataContext(new CatalogSystemParameters
                    {
                        CatalogSystem = catalogSystem,
                        Arguments = e.Arguments ?? Arguments,
                        Logger = NextShellLogger,
                        IsAutoLoginAllowed = e.IsAutoLoginAllowed
                    });
                    Application.Current.MainWindow.Visibility = Visibility.Hidden;
                    var viewService = ServiceManager.GetService<IViewService>();
                    viewService.OpenDialog(loginWindowViewModel, null);
                }

                (catalogSystem.TabItem.Content as IDisposable)?.Dispose();

                // A new browser opens at the system's login URL and replaces the disposed tab
                // content.
                var browser = new NextBrowserUserControl(new NextBrowserUserControlParameters(catalogSystem.Info.Id.ToString(), catalogSystem.ServiceEvents, catalogSystem.ShellMeta, catalogSystem.Config, catalogSystem.SettingsController))
                {
                    Address = catalogSystem.LoginUrl
                };
                browser.DownloadAndExecute += catalogSystem.OnDownloadAndExecute;

                catalogSystem.TabItem.Content = browser;

                // The main window is made visible again only when it is a TMWindow.
                var tmWindow = Application.Current.MainWindow as TMWindow;
                if (tmWindow != null)
                {
                    tmWindow.Visibility = Visibility.Visible;
                }
                // Disposed only after the browser is placed in the tab; it stays null when the
                // dialog was skipped.
                loginWindowViewModel?.Dispose();
            });
        }

        /// <summary>
        /// Reads the login state on the raising thread, then rebuilds the tab on the dispatcher at
        /// ContextIdle priority; Invoke waits until that work has run.
        /// </summary>
        private void Catalog_HandleLoginLogout(object sender, EventArgs e)
        {
            var catalogSystem = (CatalogSystem)sender;
            bool isLoggedIn = catalogSystem.IsLoggedIn();
            Application.Current.Dispatcher.Invoke(() =>
            {
                (catalogSystem.TabItem.Content as IDisposable)?.Dispose();
                if (isLoggedIn)
                {
                    var browser = new NextBrowserUserControl(new NextBrowserUserControlParameters(catalogSystem.Info.Id.ToString(),
                        catalogSystem.ServiceEvents, catalogSystem.ShellMeta, catalogSystem.Config, catalogSystem.SettingsController))
                    {
                        Address = catalogSystem.LoginUrl
                    };

                    // When logged in, a control file change is forced through the watcher, if the
                    // provider returns one.
                    ControlFileWatcherProvider.GetControlFileWatcher()?.ForceControlFileChanged();

                    browser.DownloadAndExecute += catalogSystem.OnDownloadAndExecute;

                    catalogSystem.TabItem.Content = browser;
                }
                else
                {
                    // When logged out, the tab shows an inline login control instead of a dialog.
                    var datacontext = new LoginUserControlDataContext(new CatalogSystemParameters
                    {
                        CatalogSystem = catalogSystem,
                        Arguments = Arguments
                    });
                    var loginUserControl = new LoginUserControl()
                    {
                        DataContext = datacontext
                    };
                    catalogSystem.TabItem.Content = loginUserControl;
                }

                // Runs after either branch, so the status bar matches the new tab content.
                catalogSystem.RaiseUpdateStatusBar();

            }, DispatcherPriority.ContextIdle);
        }
        
        /// <summary>
        /// Example: version 6.3 is below 10.0 and only checks news; 10.0 and later run the update
        /// check instead.
        /// </summary>
        public void CheckOSVersion(bool isForceUpdate = false)
        {
            if (Environment.OSVersion.Version < new Version(10, 0))
            {
                CheckNews();
            }
            else
            {
                UpdateNextShell(isForceUpdate);
            }
        }

        /// <summary>
        /// Refreshes the context menu only when the tab currently holds a browser, and saves that
        /// system's settings in any case.
        /// </summary>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            var catalogSystem = (CatalogSystem)sender;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var browser = catalogSystem.TabItem.Content as NextBrowserUserControl;
                browser?.UpdateContextMenuItems(catalogSystem.CurrentLanguageId);
                catalogSystem.SettingsController.Save();
            }, DispatcherPriority.ContextIdle);

        }

        private void OnLoadSettingsFailed(object sender, EventArgs e)
        {
            // Falls back to the OS culture's two-letter name before showing translated message 91.
            LanguageManager.Instance.SetLanguage(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            ServiceManager.GetService<IViewService>().OpenDialogInParent(
                new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(91), true, false, false, false, null, null),
                null, null, null);
        }

        /// <summary>
        /// Parsing runs on a thread-pool thread so it can overlap the other startup tasks.
        /// </summary>
        private async Task<NextShellArguments> GetArgumentsAsync(string[] commandline)
        {
            NextShellCommandLineParser parser = new NextShellCommandLineParser(commandline);
            return await Task.Run(() => parser.Parse());
        }

        /// <summary>
        /// The connection logger uses the CatalogName app setting because no catalog display name
        /// is known yet. Cancelling the error dialog ends the process with exit code -105.
        /// </summary>
        private async Task<IEnumerable<CatalogInfo>> GetCatalogInfoListAsync(ProxySettings proxySettings)
        {
            var host = ConfigurationManager.AppSettings["Host"];
            var requestUri = new Uri(host + ShellConfigV1).AbsoluteUri;

            var logDir = ConfigurationManager.AppSettings["LogDir"];
            var catalogName = ConfigurationManager.AppSettings["CatalogName"];
            var logPath = Path.Combine("MILATIA Gmbh", catalogName, logDir);

            ITracer internetConnectionLogger = new ShellLogger(logPath,
                new TraceSource("InternetConnection"), false);

            // Until the list is fetched or the user cancels: after a failure the request is sent
            // again (with the proxy the dialog may have changed).
            while (true)
            {
                try
                {
                    var proxy = proxySettings.GetWebProxy().GetProxy(requestUri);
                    // A new controller is created on every attempt; the one that succeeds stays in
                    // ConfigServiceController.
                    ConfigServiceController = new ShellConfigController(ConfigurationManager.AppSettings["Host"], ShellConfigV1, proxy, true);
                    return await ConfigServiceController.GetConfigsAsync(null);
                }
                catch (Exception ex)
                {
                    internetConnectionLogger.Error(ex);
                    // The failed controller's HttpClient goes, so the retry's one takes the dialog's proxy.
                    ConfigServiceController?.Dispose();
                    var connectionErrorwindow = new ConnectionErrorWindowDataContext(new ConnectionErrorParameters
                    {
                        Message = LanguageManager.Instance.GetTranslation(TranslationIndexes.ConnectionFailedNST),
                        WindowTitle = LanguageManager.Instance.GetTranslation(TranslationIndexes.ConnectionErrorNST),
                        Logger = internetConnectionLogger,
                        Host = host,
                        AbsoluteUri = requestUri,
                        ProxySettings = proxySettings,
                    });

                    var viewService = ServiceManager.GetService<IViewService>();
                    viewService.OpenDialog(connectionErrorwindow, null);

                    // Any result other than Cancel loops back and repeats the request.
                    if (connectionErrorwindow.Result == EMessageWindowResult.Cancel)
                    {
                        internetConnectionLogger.Error(string.Format("User cancelled operation {0}", connectionErrorwindow.Result));
                        Environment.Exit(-105);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the config file does not exist in configDir.
        /// </summary>
        private async Task<NextShellConfig> GetOldConfigurationAsync(string configDir, string configFilename)
        {
            if (File.Exists(Path.Combine(configDir, configFilename)))
            {
                return await Task.Run(() => NextShellConfig.Factory.Create(true));
            }

            return null;
        }

        /// <summary>
        /// Only the exact, case-sensitive value LocalMachine selects HKEY_LOCAL_MACHINE; any other
        /// value, or a missing setting, selects HKEY_CURRENT_USER.
        /// </summary>
        private async Task<IRegistryController> GetRegistryControllerAsync(string logPath, string systemDisplayName)
        {
            var registryLogger = new ShellLogger(logPath, new TraceSource("Registry"), IsInTerminalServerMode);
            var registryGroup = ConfigurationManager.AppSettings["RegistryGroup"];
            var rootKey = registryGroup == @"LocalMachine"
                ? Registry.LocalMachine
                : Registry.CurrentUser;
            return await Task.Run(() => new RegistryController(rootKey, systemDisplayName, registryLogger));
        }

        /// <summary>
        /// For a name such as "CefSharp.Core, Version=..." the text before the first comma becomes
        /// "CefSharp.Core.dll", whose path comes from GetCefBasePath. Returning null lets the
        /// runtime try its other resolution steps.
        /// </summary>
        private Assembly CefSharpAssemblyEventHandler(object sender, ResolveEventArgs args)
        {
            if (args.Name?.StartsWith("CefSharp") ?? false)
            {
                var assemblyName = args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll";
                var path = assemblyName.GetCefBasePath();
                if (File.Exists(path))
                {
                    return Assembly.LoadFrom(path);
                }
            }

            return null;
        }
    }
}
