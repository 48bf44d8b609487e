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
using Next.Shell.Common;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Exceptions;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Translations;
using Next.Shell.View;
using Next.Shell.View.ChromiumBrowserUserControls;
using Next.Shell.View.ChromiumBrowserUserControls.CefJSObjects;
using Next.Shell.View.Settings;
using Next.Shell.View.Settings.UserControls;
using Next.Shell.ViewModel;
using Next.Shell.ViewModel.Update;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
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
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Client
{
    [Export(typeof(INutShellContent))]
    [PartCreationPolicy(CreationPolicy.Any)]
    [ExportMetadata("Level", "1.0")]
    public sealed class NextShell : INutShellContent
    {
        private static ManagementEventWatcher registryKeyWatcher;

        public ContentControl MainContent { get; private set; }
        public ContentControl WindowHeaderLeftContent { get; private set; }
        public ContentControl WindowHeaderRightContent { get; private set; }
        public ContentControl WindowStatusBarContent { get; private set; }
        public EWindowButtonOption WindowButtonOptions { get; private set; }
        public IUnhandledExceptionHandler UnhandledExceptionHandler { get; private set; }

        private NextBrowserUserControl nextBrowser;
        private NextTMJSEvents jsEvents;
        private NextTMJSShellMeta tmJsMetaData;
        private MainWindowViewModel mainDataContext;
        private NextShellArguments shellArguments;

        [ImportMany(typeof(IShellPlugin))]
        private List<IShellPlugin> nextShellContent;

        public Task<bool> Initialize(INutShell shell)
        {
            var shellCommandLineParser = new NextShellCommandLineParser(Environment.GetCommandLineArgs());
            shellArguments = shellCommandLineParser.Parse();

            var isFirstInstance = shell.IsFirstInstance(NextShellConfig.Factory.Create().UpdaterId);

            if (((shellArguments.IsTerminalEnabled2 && (Process.GetCurrentProcess().IsNotCurrentUser() && isFirstInstance)) || !shellArguments.IsTerminalEnabled) && !isFirstInstance)
                return Task.FromResult(false);

            AppDomain.CurrentDomain.AssemblyResolve += CefSharpAssemblyEventHandler;

            UnhandledExceptionHandler = new UnhandledExceptionHandler();

            var viewService = this.RegisterViews();
            viewService.OpenDialog(new SplashWindowViewModel());

            Application.Current.MainWindow = new Window
            {
                Visibility = Visibility.Hidden
            };

            shell.ApplicationManager = new NextShellApplicationManager(shellCommandLineParser);
            shell.ApplicationManager.UnregisterOnRestart += shell.UnregisterOnRestart;

            shell.ResourceProvider = new Resources.NextShellResourceProvider();
            MainWindowViewModel.ApplicationManager = shell.ApplicationManager;

            SettingsManager.LoadSettingsFailed += OnLoadSettingsFailed;
            NextShellSettings.Instance.PluginId = SettingsManager.Instance.Settings.NextShellPluginId;

            var isTerminalServerModeEnabled = shellArguments.IsTerminalEnabled || shellArguments.IsTerminalEnabled2;

            CreateLoggers(isTerminalServerModeEnabled);
            CreateControlFileRegistryHook(isTerminalServerModeEnabled);

            this.SetNextShellLanguage();

            if (SettingsManager.Instance.Settings.IsClearCacheEnabled)
            {
                CefSharpConstants.CachePath.SafeDeleteDir();
                CefSharpConstants.GPUCache.SafeDeleteDir();
            }

            NextShellSettings.Instance.Content = new NextShellGeneralSettingsUserControl();

            try
            {
                this.CheckDesktopIcon();
            }
            catch (Exception e)
            {
                e.Error(LogServiceProvider.Instance.Get(ELogService.Serilog));
            }

            try
            {
                this.tmJsMetaData = this.GetJSMetaObject();
            }
            catch (Exception e)
            {
                e.Fatal(LogServiceProvider.Instance.Get(ELogService.Serilog));
            }

            var loginUrl = this.NextLogin();

            try
            {
                var bpath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                    Environment.Is64BitProcess ? "cef_x64" : "cef_x86", "CefSharp.BrowserSubprocess.exe");
                var updaterId = NextShellConfig.Factory.Create().UpdaterId;

                if (Environment.CommandLine.Contains("/ts") || Environment.CommandLine.Contains("/ts2"))
                    updaterId = Guid.NewGuid().ToString();

                CefSharpBrowser.OnCefSharpStart(bpath, SettingsManager.Instance.Settings.ProxySettings.MILATIAWebProxy,
                    Path.Combine(CefSharpConstants.CachePath, updaterId));
            }
            catch (Exception e)
            {
                e.Fatal(LogServiceProvider.Instance.Get(ELogService.Serilog),
                    LogServiceProvider.Instance.Get(ELogService.ElasticSearch));
            }

            this.jsEvents = new NextTMJSEvents();
            this.jsEvents.PartsLink24Redirected += OnPartsLink24Redirect;
            this.jsEvents.LanguageChange += OnLanguageChanged;
            this.jsEvents.ExportShoppingBasket += OnExportShoppingBasket;

            this.nextBrowser = new NextBrowserUserControl(this.jsEvents, this.tmJsMetaData)
            {
                Address = loginUrl
            };
            this.nextBrowser.BrowserDownloadAndExecute += OnBrowserDownloadAndExecute;

            var tabContent = new CustomTabItem
            {
                Header = "NextNST",
                Content = this.nextBrowser,
                Visibility = Visibility.Hidden,
            };

            this.mainDataContext = new MainWindowViewModel(new List<CustomTabItem>() { tabContent }, shellArguments);
            this.mainDataContext.SettingsWindowClosed += MainDataContext_SettingsWindowClosed;
            this.mainDataContext.AddressChanged += OnAddressChanged;

            this.MainContent = new WindowContentUserControl();
            this.WindowHeaderLeftContent = new TitleBarLeftAreaUserControl();
            this.WindowStatusBarContent = new StatusBarUserControl();
            this.WindowButtonOptions = EWindowButtonOption.Minimize |
                                       EWindowButtonOption.Maximize |
                                       EWindowButtonOption.Close;

            this.MainContent.DataContext = this.mainDataContext;
            this.mainDataContext.NavigateBackCommand = new RelayCommand(nextBrowser.GoBack, () => nextBrowser.CanGoBack);
            this.mainDataContext.NavigateForwardCommand = new RelayCommand(nextBrowser.GoForward, () => nextBrowser.CanGoForward);

            return Task.FromResult(true);
        }

        private NextTMJSShellMeta GetJSMetaObject()
        {
            var nextUpdaterClientVersion = NextShellUpdateContext.Instance.GetUpdaterClientRegistryVersion();
            var processor = Microsoft.Win32.Registry.LocalMachine.Read<string>(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString");
            var cpu = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            var assemblyVersion = Assembly.GetEntryAssembly().GetName().Version;

            return new NextTMJSShellMeta
            {
                NextShellVersion = assemblyVersion.ToString(),
                OSVersion = Environment.OSVersion.Version.ToString(),
                SystemPlatform = processor,
                Is64bitCpu = string.IsNullOrEmpty(cpu),
                MILATIAUpdaterV2ClientVersion = nextUpdaterClientVersion.GetClientVersion(),
                MILATIAUpdaterV2ServiceVersion = nextUpdaterClientVersion.GetServiceVersion(),
                Catalog = NextShellConfig.Factory.Create().SystemName
            };
        }

        private void CheckDesktopIcon()
        {
            var config = NextShellConfig.Factory.Create();
            var currentIconDir = Path.Combine(Environment.CurrentDirectory, "Image/App.ico");
            var iconDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MILATIA Gmbh", config.SystemName, config.NextShellProjectId, "AppIcons");
            iconDir.CreateIfNotExists();

            var latestDir = new DirectoryInfo(iconDir).GetDirectories().OrderByDescending(f => f.CreationTime).FirstOrDefault();

            if (latestDir == null || !StringExtensions.AreFileContentsEqual(Path.Combine(latestDir.FullName, "App.ico"), currentIconDir))
            {
                var newIconDir = CreateLatestIconDirAndCopy(iconDir, currentIconDir);
                ChangeDesktopShortcut(Path.Combine(newIconDir, "App.ico"));
            }
        }

        private string CreateLatestIconDirAndCopy(string iconDir, string currentIconDir)
        {
            var latestIconDir = Path.Combine(iconDir, DateTime.Now.ToString("yyyy.MM.dd_Hmmss"));

            latestIconDir.CreateIfNotExists();

            File.Copy(currentIconDir, Path.Combine(latestIconDir, "App.ico"));

            return latestIconDir;
        }

        private void ChangeDesktopShortcut(string iconPath)
        {
            IShellLink link = (IShellLink)new ShellLink();
            link.SetPath(Assembly.GetEntryAssembly().Location ?? "");
            link.SetIconLocation(iconPath, 0);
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

            file.Save(Path.Combine(desktopPath, NextShellConfig.Factory.Create().SystemDisplayName + ".lnk"), false);
        }

        private void MainDataContext_SettingsWindowClosed(object sender, EventArgs e)
        {
            (this.MainContent as WindowContentUserControl)?.FocusContent();
        }

        private void OnLoadSettingsFailed(object sender, EventArgs e)
        {
            LanguageManager.Instance.SetLanguage(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            var viewService = ServiceManager.GetService<IViewService>();
            var vmLoadSettingsError = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(91), true, false, false, false);
            viewService.OpenDialogInParent(vmLoadSettingsError, null);
        }

        private void OnBrowserDownloadAndExecute(object sender, string e)
        {
            FileInfo localFile = null;
            this.mainDataContext.ShowLoading = true;

            try
            {
                Task.Run(() =>
                {
                    var config = NextShellConfig.Factory.Create();
                    var directoryName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Log.MILATIAGmbh, config.SystemDisplayName, config.NextShellProjectId, "Downloads");

                    if (!Directory.Exists(directoryName))
                        Directory.CreateDirectory(directoryName);

                    var uri = new Uri(e);
                    var filename = Path.Combine(directoryName, uri.Segments.Last());
                    localFile = new FileInfo(filename);
                    DateTime remoteLastModified = DateTime.MaxValue;

                    if (localFile.Exists)
                    {
                        var webRequest = (HttpWebRequest)WebRequest.Create(uri);
                        webRequest.Method = "HEAD";

                        if (SettingsManager.Instance.Settings.ProxySettings.UseProxy)
                            webRequest.Proxy = SettingsManager.Instance.Settings.ProxySettings.MILATIAWebProxy.GetProxy(e);

                        using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                        {
                            remoteLastModified = webResponse.LastModified;
                        }
                    }

                    if (remoteLastModified > localFile.LastWriteTime)
                    {
                        using (var webClient = new WebClient())
                        {
                            if (SettingsManager.Instance.Settings.ProxySettings.UseProxy)
                                webClient.Proxy = SettingsManager.Instance.Settings.ProxySettings.MILATIAWebProxy.GetProxy(e);

                            webClient.DownloadFile(uri, filename);
                        }
                    }

                    try
                    {
                        var process = Process.Start(filename);
                        process.WaitForInputIdle((int)new TimeSpan(0, 0, 15).TotalMilliseconds);
                    }
                    catch (InvalidOperationException ex)
                    {
                        ex.Error(LogServiceProvider.Instance.Get(ELogService.Serilog));
                    }

                }).ContinueWith(t => this.mainDataContext.ShowLoading = false);
            }
            catch (Exception ex)
            {
                ex.Error(LogServiceProvider.Instance.Get(ELogService.Serilog));

                if (localFile?.Exists ?? false)
                    localFile.FullName.SafeDelete();

                this.mainDataContext.ShowLoading = false;
            }
        }

        private Assembly CefSharpAssemblyEventHandler(object sender, ResolveEventArgs args)
        {
            if (args.Name?.StartsWith("CefSharp") ?? false)
            {
                var path = (args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll").GetCefBasePath();

                if (File.Exists(path))
                    return Assembly.LoadFrom(path);
            }

            return null;
        }

        private void OnBeforeExportBasket(object sender, IBeforeExportBasketArgs e)
        {
            var allowEmptyCart = SettingsManager.Instance.Settings.RedesignSettings.AllowEmptyShoppingCart;

            if (allowEmptyCart == 'N')
            {
                MainWindowViewModel.Instance.ShowLoading = false;
                var vmAllowEmptyCart = new MessageWindowViewModel(LanguageManager.Instance.GetTranslation(81), false, true, true, false);
                var viewService = ServiceManager.GetService<IViewService>();
                viewService.OpenDialogInParent(vmAllowEmptyCart, MainWindowViewModel.Instance);
                e.ConfirmationResult = vmAllowEmptyCart.Result == EMessageWindowResult.Yes;
                MainWindowViewModel.Instance.ShowLoading = true;
            }
            else
                e.ConfirmationResult = allowEmptyCart == 'O';
        }

        private void OnAfterExportBasket(object sender, EventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(() => nextBrowser.ReloadPage());
        }

        private void OnAddressChanged(object sender, string e)
        {
            if (string.IsNullOrWhiteSpace(e))
                return;

            Application.Current?.Dispatcher.Invoke(() =>
            {
                nextBrowser.Address = e;
            });
        }

        private void OnNextShellLogout(object sender, EventArgs e)
        {
            jsEvents.NextShellLogout -= OnNextShellLogout;

            var exportBasketEvents = ControllerFactory.Instance.Get() as IExportBasketEvents;

            if (exportBasketEvents != null)
            {
                exportBasketEvents.AfterExportBasketCompleted -= OnAfterExportBasket;
                exportBasketEvents.BeforeExportBasketCompleted -= OnBeforeExportBasket;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Application.Current.MainWindow.Visibility = Visibility.Hidden;
                ControlFileWatcherProvider.UnRegister();
                registryKeyWatcher?.Stop();
                if (NextShellConfig.Factory.Create().IsRedesign)
                    nextBrowser.Address = "about:empty";
                var loginUrl = this.NextLogin(true);
                MainWindowViewModel.Instance.CreateControlFileWatcher();
                registryKeyWatcher?.Start();
                nextBrowser.Address = loginUrl;
                Application.Current.MainWindow.Visibility = Visibility.Visible;

            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private async void OnExportShoppingBasket(object sender, GenericEventArgs<string> e)
        {
            try
            {
                var orderPath = NextShellRegistryHandler.Factory.Get().ReadOrderPath();
                var workTaskId = e.Value;

                if (string.IsNullOrEmpty(orderPath) || string.IsNullOrEmpty(workTaskId))
                {
                    return;
                }

                var settings = SettingsManager.Instance.Settings;
                this.mainDataContext.ShowLoading = true;
                var controller = ControllerFactory.Instance.Get();

                await controller.ExportBasketAsync(orderPath, workTaskId,
                    settings.OrderEncoding == EEncoding.UTF8 ? Encoding.UTF8 : Encoding.GetEncoding(1252),
                    settings.HideIncludedWorks);

                var config = NextShellConfig.Factory.Create();

                if (config.CatalogId == 27)
                {
                    if ((controller as ICloseOrder)?.NextVersion == "Velsavio")
                    {
                        var executablePath = NextShellRegistryHandler.Factory.Get().GetWVCClientPath();

                        if (!string.IsNullOrWhiteSpace(executablePath) && File.Exists(executablePath))
                        {
                            executablePath.RunProcess($"IMPORT=NEXTSHELL CATALOGID={((ICloseOrder)(controller)).CustomerNo}");
                            await ((ICloseOrder)controller).CloseExportedOrder(workTaskId);
                            nextBrowser.ReloadPage();
                        }
                    }
                }

                if (config.HasDMSExecutable())
                {
                    var path = settings.DmsProgramPath;

                    if (!string.IsNullOrEmpty(path) && File.Exists(path) && !path.IsRunning())
                        path.RunProcess();
                }
            }
            catch (AggregateException ex)
            {
                foreach (var exception in ex.Flatten().InnerExceptions)
                {
                    exception.Error(LogServiceProvider.Instance.Get(ELogService.Serilog), LogServiceProvider.Instance.Get(ELogService.ElasticSearch));
                }
            }
            catch (RegistryKeyNotFoundException)
            {
                LogServiceProvider.Instance.Get(ELogService.Serilog).Critical("WVC Clinet is not installed!!!");
            }
            catch (Exception ex)
            {
                ex.Error(LogServiceProvider.Instance.Get(ELogService.Serilog), LogServiceProvider.Instance.Get(ELogService.ElasticSearch));
            }
            finally
            {
                this.mainDataContext.ShowLoading = false;
            }
        }

        private void OnLanguageChanged(object sender, LanguageChangeEventArgs e)
        {
            short languageId = 0;

            if (string.IsNullOrWhiteSpace(e.Value) || !short.TryParse(e.Value, out languageId))
            {
                return;
            }

            LanguageManager.Instance.SetLanguage(languageId);
            SettingsManager.Instance.Settings.LanguageId = languageId;
            SettingsManager.Instance.SaveSettings();

            if (this.nextShellContent?.Count > 0)
            {
                foreach (var item in this.nextShellContent)
                {
                    item.ChangeLanguage(LanguageManager.Instance.GetLanguageMapping(languageId));
                }
            }

            nextBrowser.UpdateContextMenuItems();
            Application.Current.Dispatcher.Invoke(() => mainDataContext.CreateStatusBar());
            ControllerFactory.Instance.Get().SetAcceptLanguage();
        }

        private void OnPartsLink24Redirect(object sender, GenericEventArgs<string> e)
        {
            var pl24Content = GetNextShellContentById(SettingsManager.Instance.Settings.Pl24PluginId);

            if (pl24Content == null || string.IsNullOrWhiteSpace(e.Value))
                return;

            MainWindowViewModel.Instance.PluginTabSelectedIndex = pl24Content.TabIndex;

            pl24Content.Navigate(e.Value);
        }

        private void CreateLoggers(bool isTerminalServerModeEnabled)
        {
            var config = NextShellConfig.Factory.Create();

            var serilogger = new ShellLogger(Path.Combine("MILATIA Gmbh", config.SystemName, config.NextShellProjectId), new TraceSource("Next Shell"), isTerminalServerModeEnabled);
            LogServiceProvider.Instance.Register(ELogService.Serilog, new LogService(serilogger));

            ElasticLogFactory.Instance.Register();
        }

        private IViewService RegisterViews()
        {
            var viewService = ServiceManager.RegisterService<IViewService>(new ViewService());

            viewService.RegisterView(typeof(SettingsWindow), typeof(SettingsWindowViewModel));
            viewService.RegisterView(typeof(AboutWindow), typeof(AboutWindowViewModel));
            viewService.RegisterView(typeof(SplashWindow), typeof(SplashWindowViewModel));
            viewService.RegisterView(typeof(MessageWindow), typeof(MessageWindowViewModel));
            viewService.RegisterView(typeof(ProxySettingsWindow), typeof(ProxySettingsWindowViewModel));
            viewService.RegisterView(typeof(LoginWindow), typeof(LoginWindowViewModel));
            viewService.RegisterView(typeof(NewsWindow), typeof(NewsWindowViewModel));
            viewService.RegisterView(typeof(FolderPickerWindow), typeof(FolderPickerViewModel));
            viewService.RegisterView(typeof(HttpsAccessWindow), typeof(HttpsAccessWindowViewModel));

            return viewService;
        }

        private void CreateControlFileRegistryHook(bool isTerminalServerModeEnabled)
        {
            try
            {
                if (isTerminalServerModeEnabled)
                {
                    var queryString = $@"SELECT * FROM RegistryValueChangeEvent WHERE HIVE = 'HKEY_LOCAL_MACHINE' AND KeyPath = '{(NextShellRegistryHandler.Factory.Get() as NextShellRegistryHandler).GetRegistryKeyPath()}' AND ValueName='Control'";
                    WqlEventQuery query = new WqlEventQuery(queryString.Replace(@"\", @"\\"));

                    registryKeyWatcher = new ManagementEventWatcher(query);

                    registryKeyWatcher.EventArrived += OnEventArrived;
                    registryKeyWatcher.Start();
                }
            }
            catch (Exception e)
            {
                e.Error(LogServiceProvider.Instance.Get(ELogService.Serilog), LogServiceProvider.Instance.Get(ELogService.ElasticSearch));
            }
        }

        private void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                var ControlFileWatcher = new ControlFileWatcher(Path.Combine(NextShellRegistryHandler.Factory.Get().ReadControlFilePath(), "Controlfile.cf"),
                        SettingsManager.Instance.Settings?.IsKdNameSwitched ?? false, SettingsManager.Instance.Settings?.IsDeleteNameCommaEnabled ?? false,
                        (SettingsManager.Instance.Settings?.ControlfileLoadPostAction ?? 'p') == 'a');

                ControlFileWatcher.ControlFileConfirmation += MainWindowViewModel.Instance.OnControlFileConfirmationRequired;
                ControlFileWatcher.ControlFileChanged += async (s, controlFile) => await MainWindowViewModel.Instance.OpenControlFile(s, controlFile);
                ControlFileWatcherProvider.Register(ControlFileWatcher);
            }
            catch (Exception ex)
            {
                ex.Error(LogServiceProvider.Instance.Get(ELogService.Serilog), LogServiceProvider.Instance.Get(ELogService.ElasticSearch));
            }
        }

        private string NextLogin(bool isAutoLoginAllowed = false)
        {
            var viewService = ServiceManager.GetService<IViewService>();
            var vmLogin = new LoginWindowViewModel(this.shellArguments, this.tmJsMetaData, isAutoLoginAllowed);
            
            viewService.OpenDialog(vmLogin);
            Application.Current.Dispatcher.BeginInvoke((System.Action)(() => jsEvents.NextShellLogout += this.OnNextShellLogout));
            var exportBasketEvents = ControllerFactory.Instance.Get() as IExportBasketEvents;

            if (exportBasketEvents != null)
            {
                exportBasketEvents.AfterExportBasketCompleted += OnAfterExportBasket;
                exportBasketEvents.BeforeExportBasketCompleted += OnBeforeExportBasket;
            }

            return vmLogin.LoginUrl;
        }

        private void SetNextShellLanguage()
        {
            if (SettingsManager.Instance.Settings.LanguageId == 0)
            {
                LanguageManager.Instance.SetLanguage(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                SettingsManager.Instance.Settings.LanguageId = LanguageManager.Instance.CurrentLanguageId;
            }
            else
                LanguageManager.Instance.SetLanguage(SettingsManager.Instance.Settings.LanguageId);
        }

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
