/*
 * Hosts the client inside a shell that finds it through MEF. Initialize parses the command line
 * and decides whether this process may start. It then shows a splash while AppConfigurator
 * prepares the application, subscribes to events on every configured catalog and builds the main
 * data context shared by the window parts. The event handlers need mainDataContext and
 * configurator, which only a successful Initialize sets. They react to catalog requests such as
 * basket export, download-and-run, language changes and redirects, and they toggle ShowLoading
 * around long work. A registry watcher and the desktop shortcut check are side tasks whose
 * failures are logged but do not stop startup.
 */
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Command;
using MILATIA.WPF.Controls.CustomControls.TabControl.Structure;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using TM.NutShell.Common.Abstracts;
using TM.NutShell.Common.CefBrowser;
using TM.NutShell.Common.CefBrowser.Constants;
using Next.Shell.Common.CefBrowser.JSObjects;
using Next.Shell.Common.CommandLine;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.CefBrowser.Events;
using Next.Shell.Client.Startup;
using Next.Shell.Common;
using Next.Shell.Common.Constants;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Exceptions;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.View;
using Next.Shell.View.ChromiumBrowserUserControls;
using Next.Shell.View.ChromiumBrowserUserControls.CefJSObjects;
using Next.Shell.View.Settings;
using Next.Shell.View.Settings.UserControls;
using Next.Shell.ViewModel;
using Next.Shell.ViewModel.Parameters;
using Next.Shell.ViewModel.Startup;
using Next.Shell.ViewModel.Update;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TM.NutShell.Common;
using TM.NutShell.Common.Com;
using TM.NutShell.Common.Constants;
using TM.NutShell.Common.Events;
using TM.NutShell.Common.Core.Models.FolderPicker;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.HelperTypes;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Client
{
    [Export(typeof(INutShellContent))]
    [PartCreationPolicy(CreationPolicy.Any)]
    [ExportMetadata("Level", "1.0")]
    public sealed class NextShell : INutShellContent
    {
        /// <summary>
        /// Static, so the WMI watcher outlives this instance. It is only assigned when terminal
        /// server mode is on.
        /// </summary>
        private static ManagementEventWatcher registryKeyWatcher;

        public ContentControl MainContent { get; private set; }
        public ContentControl WindowHeaderLeftContent { get; private set; }
        public ContentControl WindowHeaderRightContent { get; private set; }
        public ContentControl WindowStatusBarContent { get; private set; }
        public EWindowButtonOption WindowButtonOptions { get; private set; }
        public IUnhandledExceptionHandler UnhandledExceptionHandler { get; private set; }

        private MainWindowDataContext mainDataContext;
        private AppConfigurator configurator;

        /// <summary>
        /// Filled by MEF composition, not by this class. It can be null or empty, so every reader
        /// checks it with ?.Count first.
        /// </summary>
        [ImportMany(typeof(IShellPlugin))]
        private List<IShellPlugin> nextShellContent;

        /// <summary>
        /// Returns false to tell the shell not to continue: when the instance check refuses a
        /// start, or when configuration fails. The splash is closed before the second case returns.
        /// </summary>
        public async Task<bool> Initialize(INutShell shell)
        {
            var shellCommandLineParser = new NextShellCommandLineParser(Environment.GetCommandLineArgs());
            var shellArguments = shellCommandLineParser.Parse();

            // The updater id from the config is the key for the single-instance check. A null
            // config passes null.
            var isFirstInstance = shell.IsFirstInstance(NextShellConfig.Factory.Create()?.UpdaterId);

            // The whole test also needs !isFirstInstance, while the first bracket needs
            // isFirstInstance. So the bracket never holds here, and the method stops only when
            // this is not the first instance and IsTerminalEnabled is false.
            if (((shellArguments.IsTerminalEnabled2 && (Process.GetCurrentProcess().IsNotCurrentUser() && isFirstInstance)) || !shellArguments.IsTerminalEnabled) && !isFirstInstance)
                return false;

            // Assigned before any window or configuration work, so later failures can be routed to
            // this handler.
            UnhandledExceptionHandler = new UnhandledExceptionHandler();

            var viewService = this.RegisterViews();
            // The splash is modal: it opens once this start awaits, and the start closes it.
            var splash = new SplashWindowDataContext();
            // BeginInvoke queues the modal OpenDialog on the dispatcher rather than running it
            // here, so this method reaches ConfigureAsync instead of blocking in the dialog.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => viewService.OpenDialog(splash)));

            // A hidden placeholder Window serves as Application.MainWindow while the splash and
            // configuration run.
            Application.Current.MainWindow = new Window
            {
                Visibility = Visibility.Hidden
            };

            shell.ApplicationManager = new NextShellApplicationManager(shellCommandLineParser);
            // The manager's UnregisterOnRestart event is forwarded straight to the shell's own
            // handler.
            shell.ApplicationManager.UnregisterOnRestart += shell.UnregisterOnRestart;

            shell.ResourceProvider = new Resources.NextShellResourceProvider();

            // Catalogues, settings, registry, loggers, language, update or news, login and the
            // browser engine: the configurator does them.
            configurator = new AppConfigurator();
            // The splash is passed in so the configurator can report progress on it. CloseWindow
            // runs whatever the result, so a failed configuration does not leave the splash open.
            var isConfigured = await configurator.ConfigureAsync(splash);
            viewService.CloseWindow(splash);

            if (!isConfigured)
                return false;

            // The configurator's logger becomes the default log only once configuration has
            // succeeded.
            LogServiceProvider.Instance.Register(ELogService.DefaultLog, configurator.NextShellLogger);

            // Every catalog in the cache gets the same handlers. Each handler casts the sender
            // back to CatalogSystem to reach that catalog's settings, logger and tab.
            foreach (var catalogSystem in configurator.Cache.Values)
            {
                catalogSystem.ExportShoppingBasket += OnExportShoppingBasket;
                catalogSystem.BeforeExportBasket += OnBeforeExportBasket;
                catalogSystem.AfterExportBasket += OnAfterExportBasket;
                catalogSystem.DownloadAndExecute += OnBrowserDownloadAndExecute;
                catalogSystem.LanguageChanged += OnLanguageChanged;
                catalogSystem.ServiceEvents.PartsLink24Redirected += OnPartsLink24Redirect;
            }

            // The main data context is built purely from what the configurator produced, plus the
            // shell's application manager.
            this.mainDataContext = new MainWindowDataContext(new MainSystemParameters
            {
                IsGhostSystem = configurator.IsGhostSystem,
                IsInTerminalServerMode = configurator.IsInTerminalServerMode,
                IsUniversalNextShell = configurator.IsUniversalNextShell,
                Arguments = configurator.Arguments,
                ConfigServiceController = configurator.ConfigServiceController,
                NextShellAppManager = shell.ApplicationManager,
                NextShellRegistryController = configurator.NextShellRegistryController,
                SettingsController = configurator.SettingsController,
                NextShellLogger = configurator.NextShellLogger,
                Catalogs = configurator.Cache,
                UniversalCatalogInfos = configurator.CatalogInfos
            });
            this.mainDataContext.SettingsWindowClosed += MainDataContext_SettingsWindowClosed;
            this.mainDataContext.AddressChanged += OnAddressChanged;
            // A forced update from the UI calls UpdateNextShell with true.
            this.mainDataContext.ForceUpdateRaised += (sender, e) => configurator.UpdateNextShell(true);

            // Needs configurator.NextShellRegistryController and mainDataContext, so it must come
            // after both are set.
            CreateControlFileRegistryHook(configurator.IsInTerminalServerMode);

            // An icon or shortcut problem is only logged; startup continues.
            try
            {
                this.CheckDesktopIcon();
            }
            catch (Exception e)
            {
                e.Error(configurator.NextShellLogger);
            }

            // All three parts share one data context. WindowHeaderRightContent is never assigned
            // and stays null.
            this.MainContent = new WindowContentUserControl { DataContext = this.mainDataContext };
            this.WindowHeaderLeftContent = new TitleBarLeftAreaUserControl { DataContext = this.mainDataContext };
            this.WindowStatusBarContent = new StatusBarUserControl { DataContext = this.mainDataContext };
            this.WindowButtonOptions = EWindowButtonOption.Minimize |
                                       EWindowButtonOption.Maximize |
                                       EWindowButtonOption.Close;

            return true;
        }

        /// <summary>
        /// Compares the running App.ico with the newest stored copy under the user's AppData
        /// folder. When there is no copy, or the bytes differ, it stores a new timestamped copy and
        /// rewrites the desktop shortcut to point at it. Older copies are kept, so each icon change
        /// adds one folder.
        /// </summary>
        private void CheckDesktopIcon()
        {
            var config = NextShellConfig.Factory.Create();
            // Relative to the current directory, so the result depends on where the process was
            // started.
            var currentIconDir = Path.Combine(Environment.CurrentDirectory, "Image/App.ico");
            var iconDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MILATIA Gmbh", config.SystemName, config.NextShellProjectId, "AppIcons");
            iconDir.CreateIfNotExists();

            // The newest copy is chosen by folder creation time, not by the name's timestamp.
            var latestDir = new DirectoryInfo(iconDir).GetDirectories().OrderByDescending(f => f.CreationTime).FirstOrDefault();

            if (latestDir == null || !StringExtensions.AreFileContentsEqual(Path.Combine(latestDir.FullName, "App.ico"), currentIconDir))
            {
                var newIconDir = CreateLatestIconDirAndCopy(iconDir, currentIconDir);
                ChangeDesktopShortcut(Path.Combine(newIconDir, "App.ico"));
            }
        }

        private string CreateLatestIconDirAndCopy(string iconDir, string currentIconDir)
        {
            // The hour uses H without padding, so 9:05:07 gives "_90507" and 19:05:07 gives
            // "_190507".
            var latestIconDir = Path.Combine(iconDir, DateTime.Now.ToString("yyyy.MM.dd_Hmmss"));

            latestIconDir.CreateIfNotExists();

            // File.Copy does not overwrite. A second copy into a folder made in the same second
            // throws, and CheckDesktopIcon's caller logs it.
            File.Copy(currentIconDir, Path.Combine(latestIconDir, "App.ico"));

            return latestIconDir;
        }

        /// <summary>
        /// Builds a shell link to the entry assembly with the new icon and the current arguments.
        /// It removes any same-named shortcut from the common and the user desktop, then saves a
        /// fresh one on the user desktop only.
        /// </summary>
        private void ChangeDesktopShortcut(string iconPath)
        {
            IShellLink link = (IShellLink)new ShellLink();
            link.SetPath(Assembly.GetEntryAssembly().Location ?? "");
            link.SetIconLocation(iconPath, 0);
            // Skip(1) drops the program path that GetCommandLineArgs puts first.
            link.SetArguments(string.Join(" ", Environment.GetCommandLineArgs().Skip(1)));

            var file = (IPersistFile)link;

            var shortcutFile = NextShellConfig.Factory.Create().SystemDisplayName + ".LNK";

            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string commonDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);

            if (File.Exists(Path.Combine(commonDesktopPath, shortcutFile)))
            {
                File.Delete(Path.Combine(commonDesktopPath, shortcutFile));
            }

            var localDesktopPath = Path.Combine(desktopPath, shortcutFile);

            if (File.Exists(localDesktopPath))
            {
                File.Delete(localDesktopPath);
            }

            // Windows file names ignore case, so ".lnk" here names the same file as the ".LNK"
            // deleted above.
            file.Save(Path.Combine(desktopPath, NextShellConfig.Factory.Create().SystemDisplayName + ".lnk"), false);
        }

        /// <summary>
        /// Returns keyboard focus to the main content after the settings window closes.
        /// </summary>
        private void MainDataContext_SettingsWindowClosed(object sender, EventArgs e)
        {
            (this.MainContent as WindowContentUserControl)?.FocusContent();
        }

        /// <summary>
        /// Downloads the file at the given URL into a per-catalog Downloads folder and starts it,
        /// all on a background task. ShowLoading is set before the task and cleared by the
        /// continuation.
        /// </summary>
        private void OnBrowserDownloadAndExecute(object sender, string e)
        {
            var catalogSystem = (CatalogSystem)sender;
            var proxySettings = catalogSystem.SettingsController.Settings.GetSettings<GeneralSettings>().Proxy;
            FileInfo localFile = null;
            this.mainDataContext.ShowLoading = true;

            try
            {
                Task.Run(() =>
                {
                    // Path: AppData, the company folder, the catalog's display name, the "LogDir"
                    // app setting, then "Downloads".
                    var directoryName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Log.MILATIAGmbh, catalogSystem.Info.SystemDisplayName, ConfigurationManager.AppSettings["LogDir"], "Downloads");

                    if (!Directory.Exists(directoryName))
                        Directory.CreateDirectory(directoryName);

                    var uri = new Uri(e);
                    var filename = Path.Combine(directoryName, uri.Segments.Last());
                    localFile = new FileInfo(filename);
                    // MaxValue makes the comparison below true whenever no local file exists,
                    // which forces a download.
                    DateTime remoteLastModified = DateTime.MaxValue;

                    if (localFile.Exists)
                    {
                        // For an existing file, only a HEAD request is sent to read the server's
                        // Last-Modified header.
                        var webRequest = (HttpWebRequest)WebRequest.Create(uri);
                        webRequest.Method = "HEAD";

                        if (proxySettings.UseProxy)
                            webRequest.Proxy = proxySettings.GetWebProxy().GetProxy(e);

                        using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                        {
                            remoteLastModified = webResponse.LastModified;
                        }
                    }

                    // An existing file is downloaded again only when the server copy is newer than
                    // its last write time. Otherwise the cached file is run.
                    if (remoteLastModified > localFile.LastWriteTime)
                    {
                        using (var webClient = new System.Net.WebClient())
                        {
                            if (proxySettings.UseProxy)
                                webClient.Proxy = proxySettings.GetWebProxy().GetProxy(e);

                            webClient.DownloadFile(uri, filename);
                        }
                    }

                    try
                    {
                        // Process.Start opens the file with its associated program.
                        // WaitForInputIdle then waits at most 15000 ms for the new window to
                        // become ready.
                        var process = Process.Start(filename);
                        process.WaitForInputIdle((int)new TimeSpan(0, 0, 15).TotalMilliseconds);
                    }
                    catch (InvalidOperationException ex)
                    {
                        ex.Error(catalogSystem.Logger);
                    }

                }).ContinueWith(t => this.mainDataContext.ShowLoading = false);
            }
            catch (Exception ex)
            {
                ex.Error(catalogSystem.Logger);

                if (localFile?.Exists ?? false)
                    localFile.FullName.SafeDelete();

                this.mainDataContext.ShowLoading = false;
            }
        }

        /// <summary>
        /// Decides through e.ConfirmationResult whether the basket export may proceed, using the
        /// catalog's ShoppingCartMode. 'N' asks the user with translation 81. 'O' confirms without
        /// asking. Any other character refuses.
        /// </summary>
        private void OnBeforeExportBasket(object sender, IBeforeExportBasketArgs e)
        {
            var catalogSystem = (CatalogSystem)sender;
            var allowEmptyCart = ((IRedesignCatalogSettings)catalogSystem.SettingsController.Settings.GetSettings(catalogSystem.Info.Id.ToString())).ShoppingCartMode;

            if (allowEmptyCart == 'N')
            {
                // The loading overlay is hidden while the dialog is open and shown again
                // afterwards, because the export continues after this handler.
                this.mainDataContext.ShowLoading = false;
                var vmAllowEmptyCart = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(81), false, true, true, false);
                var viewService = ServiceManager.GetService<IViewService>();
                viewService.OpenDialogInParent(vmAllowEmptyCart, this.mainDataContext);
                e.ConfirmationResult = vmAllowEmptyCart.Result == EMessageWindowResult.Yes;
                this.mainDataContext.ShowLoading = true;
            }
            else
                e.ConfirmationResult = allowEmptyCart == 'O';
        }

        private void OnAfterExportBasket(object sender, EventArgs e)
        {
            // Dispatcher.Invoke moves the reload onto the UI thread. Tabs whose content is not a
            // NextBrowserUserControl are skipped.
            Application.Current?.Dispatcher.Invoke(() => (((CatalogSystem)sender).TabItem.Content as NextBrowserUserControl)?.ReloadPage());
        }

        private void OnAddressChanged(object sender, CatalogAddressChangedEventArgs e)
        {
            // Blank addresses are ignored, so the browser never navigates to an empty address.
            if (string.IsNullOrWhiteSpace(e.NewAddress))
                return;

            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (e.Catalog.TabItem.Content is NextBrowserUserControl browser)
                    browser.Address = e.NewAddress;
            });
        }

        /// <summary>
        /// Exports the basket to the order path from the registry, then may hand the order to an
        /// external client and start a DMS program. The handler is async void, so every exception
        /// is caught here. The finally block clears ShowLoading even after the early return.
        /// </summary>
        private async void OnExportShoppingBasket(object sender, GenericEventArgs<string> e)
        {
            var catalogSystem = (CatalogSystem)sender;

            try
            {
                var orderPath = catalogSystem.RegistryController.GetEntry(RegistryController.OrderKey);
                var workTaskId = e.Value;

                // With no order path or work task id nothing is exported.
                if (string.IsNullOrEmpty(orderPath) || string.IsNullOrEmpty(workTaskId))
                {
                    return;
                }

                var settings = catalogSystem.SettingsController.Settings.GetSettings<GeneralSettings>();
                this.mainDataContext.ShowLoading = true;
                var controller = catalogSystem.ServiceController;

                // The order file is written in UTF-8 or in code page 1252, depending on the
                // OrderEncoding setting.
                await controller.ExportBasketAsync(orderPath, workTaskId,
                    settings.OrderEncoding == EEncoding.UTF8 ? Encoding.UTF8 : Encoding.GetEncoding(1252),
                    settings.HideIncludedWorks);

                var config = catalogSystem.Config;

                // The hand-off applies only to the Jalnetra catalog whose controller reports
                // NextVersion "Velsavio".
                if (config.CatalogId == CatalogIds.Jalnetra.ToString())
                {
                    if ((controller as ICloseOrder)?.NextVersion == "Velsavio")
                    {
                        var executablePath = NextShellRegistryHandler.Factory.Get().GetWVCClientPath();

                        if (!string.IsNullOrWhiteSpace(executablePath) && File.Exists(executablePath))
                        {
                            // The client is started with the controller's customer number. The
                            // exported order is then closed and the browser tab reloaded.
                            executablePath.RunProcess($"IMPORT=NEXTSHELL CATALOGID={((ICloseOrder)(controller)).CustomerNo}");
                            await ((ICloseOrder)controller).CloseExportedOrder(workTaskId);
                            (catalogSystem.TabItem.Content as NextBrowserUserControl)?.ReloadPage();
                        }
                    }
                }

                if (config.HasDMSExecutable())
                {
                    // The DMS program is started only if its path is set, the file exists and it
                    // is not already running.
                    var path = ((ICatalogSettings)catalogSystem.SettingsController.Settings.GetSettings(catalogSystem.Info.Id.ToString())).DmsProgramPath;

                    if (!string.IsNullOrEmpty(path) && File.Exists(path) && !path.IsRunning())
                        path.RunProcess();
                }
            }
            catch (AggregateException ex)
            {
                // Flatten unwraps nested AggregateExceptions so each inner failure is logged on
                // its own.
                foreach (var exception in ex.Flatten().InnerExceptions)
                {
                    exception.Error(catalogSystem.Logger, catalogSystem.ElasticLogger);
                }
            }
            catch (RegistryKeyNotFoundException)
            {
                catalogSystem.Logger.Critical("WVC Clinet is not installed!!!");
            }
            catch (Exception ex)
            {
                ex.Error(catalogSystem.Logger, catalogSystem.ElasticLogger);
            }
            finally
            {
                this.mainDataContext.ShowLoading = false;
            }
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // The catalogue has taken the page's language (its settings, controller and context
            // menu); the plug-in tabs and the status bar follow it.
            var catalogSystem = (CatalogSystem)sender;
            // The language id comes from the catalog that raised the event. Each plugin receives
            // the language mapping for it.
            var languageId = catalogSystem.CurrentLanguageId;

            if (this.nextShellContent?.Count > 0)
            {
                foreach (var item in this.nextShellContent)
                {
                    item.ChangeLanguage(LanguageManager.Instance.GetLanguageMapping(languageId));
                }
            }

            // The status bar update is marshalled onto the UI thread.
            Application.Current.Dispatcher.Invoke(() => catalogSystem.RaiseUpdateStatusBar());
        }

        private void OnPartsLink24Redirect(object sender, GenericEventArgs<string> e)
        {
            // The plugin to redirect to is chosen by the id in the global settings. If no plugin
            // has that id, or the target is blank, nothing happens.
            var pl24Content = GetNextShellContentById(SettingsManager.Instance.Settings.Pl24PluginId);

            if (pl24Content == null || string.IsNullOrWhiteSpace(e.Value))
                return;

            pl24Content.Navigate(e.Value);
        }

        /// <summary>
        /// Pairs each window type with its view-model type so the view service can open a window
        /// from a view model. Initialize needs the returned service to show the splash.
        /// </summary>
        private IViewService RegisterViews()
        {
            var viewService = ServiceManager.RegisterService<IViewService>(new ViewService());

            viewService.RegisterView(typeof(SettingsWindow), typeof(SettingsWindowDataContext));
            viewService.RegisterView(typeof(AboutWindow), typeof(AboutWindowDataContext));
            viewService.RegisterView(typeof(SplashWindow), typeof(SplashWindowDataContext));
            viewService.RegisterView(typeof(MessageWindow), typeof(MessageWindowViewModel));
            viewService.RegisterView(typeof(ProxySettingsWindow), typeof(ProxySettingsDataContext));
            viewService.RegisterView(typeof(LoginWindow), typeof(LoginWindowDataContext));
            viewService.RegisterView(typeof(NewsWindow), typeof(NewsWindowViewModel));
            viewService.RegisterView(typeof(FolderPickerWindow), typeof(FolderPickerViewModel));
            viewService.RegisterView(typeof(HttpsAccessWindow), typeof(HttpsAccessWindowViewModel));
            viewService.RegisterView(typeof(CatalogSelectionWindow), typeof(CatalogSelectionWindowDataContext));
            viewService.RegisterView(typeof(ConnectionErrorWindow), typeof(ConnectionErrorWindowDataContext));

            return viewService;
        }

        /// <summary>
        /// In terminal server mode, watches HKEY_LOCAL_MACHINE through WMI for changes to the
        /// 'Control' value under the registry path in use. Setup errors are logged and leave no
        /// watcher.
        /// </summary>
        private void CreateControlFileRegistryHook(bool isTerminalServerModeEnabled)
        {
            try
            {
                if (isTerminalServerModeEnabled)
                {
                    var queryString = $@"SELECT * FROM RegistryValueChangeEvent WHERE HIVE = 'HKEY_LOCAL_MACHINE' AND KeyPath = '{configurator.NextShellRegistryController.GetUsedPath()}' AND ValueName='Control'";
                    // WQL string literals need escaped backslashes, so a path such as SOFTWARE\X
                    // becomes SOFTWARE\\X.
                    WqlEventQuery query = new WqlEventQuery(queryString.Replace(@"\", @"\\"));

                    registryKeyWatcher = new ManagementEventWatcher(query);

                    registryKeyWatcher.EventArrived += OnEventArrived;
                    registryKeyWatcher.Start();
                }
            }
            catch (Exception e)
            {
                e.Error(configurator.NextShellLogger);
            }
        }

        /// <summary>
        /// Runs on a WMI thread whenever the value changes. It recreates the control-file watcher
        /// with the current name-handling settings and logs any error instead of throwing.
        /// </summary>
        private void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                var settings = configurator.SettingsController.Settings.GetSettings<GeneralSettings>();
                this.mainDataContext.CreateControlFileWatcher(false, settings.IsKdNameSwitched, settings.IsDeleteNameCommaEnabled);
            }
            catch (Exception ex)
            {
                ex.Error(configurator.NextShellLogger);
            }
        }

        /// <summary>
        /// Linear search that returns the first plugin whose Id matches. It returns null when none
        /// matches or the list is null or empty.
        /// </summary>
        private IShellPlugin GetNextShellContentById(string id)
        {
            if (this.nextShellContent?.Count > 0)
            {
                foreach (var item in this.nextShellContent)
                {
                    if (item.Id == id)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
    }
}
