using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using Next.Shell.WebClient.Types;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using StandInServer;
using TestSupport;
using TM.NutShell.Common.Logging;

namespace Next.Shell.ViewModel.Tests
{
    /// <summary>
    /// One test's surroundings: %APPDATA% (XDG_CONFIG_HOME under Mono) in a temp folder, the
    /// stand-in catalogue server on a free port of 127.0.0.1 with the data of the catalog folder
    /// (the app.config's Host points at it), the views (a user who answers each dialog) and a log.
    /// </summary>
    public sealed class ShellEnv : IDisposable
    {
        public const string ShellConfigV1 = "data/TM.Next.Authority/api/shell/login/v1/";

        public readonly string Root = Path.Combine(Path.GetTempPath(), "shell-tests-" + Guid.NewGuid().ToString("N"));
        public readonly Server Server;
        public readonly Views Views = new Views();
        public readonly Tracer Log = new Tracer();

        static ShellEnv()
        {
            // The program's own catalogue configuration (Configuration/<CatalogConfigName> beside
            // it), which the web client's settings (SettingsManager) and the migration read.
            string folder = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration")).FullName;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog", "next.ini"), Path.Combine(folder, "Next.ini"), true);
        }

        public ShellEnv(string catalog = "catalog")
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder("appdata"));
            Shared.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, catalog), Path.Combine(Root, "data", "catalog"));

            Server = Program.Start(Shared.FreePort(), Path.Combine(Root, "data"));
            SetAppSetting("Host", Server.BaseUrl);
            ServiceManager.RegisterService<IViewService>(Views);
        }

        /// <summary>
        /// The catalogues the server lists, as the start-up asks for them.
        /// </summary>
        public Task<IEnumerable<CatalogInfo>> CatalogsAsync()
        {
            return new ShellConfigController(Server.BaseUrl, ShellConfigV1, null, true).GetConfigsAsync(null);
        }

        public string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
        }

        /// <summary>
        /// The per-user folder of the program's catalogue configurations (CatalogName and LogDir of
        /// the app.config).
        /// </summary>
        public static string LocalConfigs => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            TM.NutShell.Common.Logging.Log.MILATIAGmbh, "NextShellTests", "Logs", "Configuration");

        public static void SetAppSetting(string key, string value)
        {
            // The program reads its appSettings only; a test points them at this machine.
            NameValueCollection settings = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            settings[key] = value;
            // Mono makes that collection anew at each call, from its configuration's section.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            if (system?.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(system) is System.Configuration.Configuration configuration)
            {
                configuration.AppSettings.Settings[key].Value = value;
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// The views as the user sees them: each dialog opened is kept and handed to the user, who
    /// answers it before it closes.
    /// </summary>
    public sealed class Views : IViewService
    {
        public readonly List<object> Opened = new List<object>();
        public readonly List<object> Closed = new List<object>();

        public Action<object> User { get; set; } = viewModel => { };

        public void RegisterView(Type windowType, Type viewModelType)
        {
        }

        public bool? OpenDialog(object viewModel, Window owner = null)
        {
            Opened.Add(viewModel);
            User(viewModel);
            return null;
        }

        public bool? OpenDialogInParent(object viewModel, object parentViewModel = null, double? width = null, double? height = null)
        {
            return OpenDialog(viewModel);
        }

        public void CloseWindow(object viewModel)
        {
            Closed.Add(viewModel);
        }

        public void SetWindowVisibility(object viewModel, bool isVisible)
        {
        }
    }

    /// <summary>
    /// A log that keeps what it is given.
    /// </summary>
    public sealed class Tracer : ITracer
    {
        public readonly List<object> Entries = new List<object>();

        public void Critical(object data) => Log(data, TraceEventType.Critical);

        public void Error(object data) => Log(data, TraceEventType.Error);

        public void Info(object data) => Log(data, TraceEventType.Information);

        public void Warning(object data) => Log(data, TraceEventType.Warning);

        public void Log(object data, TraceEventType type)
        {
            lock (Entries)
            {
                Entries.Add(data);
            }
        }

        public Task LogAsync(object data, TraceEventType type)
        {
            Log(data, type);
            return Task.CompletedTask;
        }
    }
}
