using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using Next.Shell.WebClient.Types.NextCatalog;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using StandInServer;
using TestSupport;
using TM.NutShell.Common.Configuration;
using TM.Protect.ProtectAPI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Next.Shell.WebClient.Tests
{
    /// <summary>
    /// One test's surroundings: %APPDATA% (XDG_CONFIG_HOME under Mono) and the stand-in server's
    /// data (the catalog folder of this project) in a temp folder, the server on a free port of
    /// 127.0.0.1, and the program's catalogue configuration Configuration/Next.ini.
    /// </summary>
    public sealed class TestEnv : IDisposable
    {
        public const string LoginV1 = "/data/TM.Next.Authority/api/shell/login/v1/";
        public const string GsiV1 = "/data/TM.Next.Dms/api/portal/service/v1/Gsi/";
        public static readonly Guid NextId = new Guid("11111111-1111-1111-1111-111111111111");
        public static readonly Guid RedesignId = new Guid("22222222-2222-2222-2222-222222222222");

        // Under Mono, the first SOAP client switches the process to the web configuration system,
        // whose appSettings are empty; a test's end puts back the one it began with.
        private static readonly FieldInfo ConfigSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);

        public readonly string Root = Path.Combine(Path.GetTempPath(), "webclient-tests-" + Guid.NewGuid().ToString("N"));
        public readonly Server Server;
        private readonly object configSystem = ConfigSystem?.GetValue(null);

        public TestEnv(int catalogId = 42)
        {
            Directory.CreateDirectory(Path.Combine(Root, "appdata"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "appdata"));
            Shared.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog"), Path.Combine(Root, "data", "catalog"));
            Server = Program.Start(Shared.FreePort(), Path.Combine(Root, "data"));
            UseCatalog(catalogId);
        }

        public string Host => Server.BaseUrl;

        public string Logs => Path.Combine(Root, "data", "catalog", "logs");

        /// <summary>
        /// Writes the program's catalogue configuration with the catalogue id and reads it anew.
        /// </summary>
        public void UseCatalog(int catalogId)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Next.ini"), Template("next.ini", catalogId));
            NextShellConfig.Factory.Create();
        }

        /// <summary>
        /// A config file of the catalog folder with the catalogue id and this server filled in.
        /// </summary>
        public string Template(string name, int catalogId = 27)
        {
            return string.Format(File.ReadAllText(Path.Combine(Root, "data", "catalog", name)), catalogId, Host);
        }

        /// <summary>
        /// What the server shows at the address (the portal: user, voucher and its language).
        /// </summary>
        public static async Task<JObject> GetJson(string address)
        {
            using (var client = new HttpClient())
            {
                var reader = new JsonTextReader(new StringReader(await client.GetStringAsync(address))) { DateParseHandling = DateParseHandling.None };
                return JObject.Load(reader);
            }
        }

        public static string Protect(string password)
        {
            return ProtectionService.EncryptInMemoryData(password, null, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Settings with the general ones (nat code search on) and those of the catalogue.
        /// </summary>
        public static ISettingsController Settings(CatalogSettings catalog)
        {
            ISettingsController controller = new SettingsController();
            controller.Settings.Collection.Add(new GeneralSettings { IsNatCodeSearchEnabled = true });
            controller.Settings.Collection.Add(catalog);
            return controller;
        }

        /// <summary>
        /// A Next controller of the catalogue Next as the shell makes it (authority null: chosen
        /// by the controller).
        /// </summary>
        public NextController Next(Interfaces.IAuthority authority = null, short languageId = 1)
        {
            return new NextController(new NextControllerParameters
            {
                Host = Host,
                LoginClient = new NextClient(Host, LoginV1, null),
                DmsClient = new NextClient(Host, GsiV1, null),
                Authority = authority,
                CurrentLanguageId = languageId
            }, SecurityProtocolType.Tls12, Settings(new CatalogSettings { Id = NextId.ToString() }));
        }

        public static CatalogInfo Info(Guid id)
        {
            return new CatalogInfo { Id = id, WholesalerName = "Wholesaler", CatalogName = "Next", SystemDisplayName = "Next Shell" };
        }

        /// <summary>
        /// A control file in the temp folder with the lines.
        /// </summary>
        public TM.NutShell.Common.ControlFile.ControlFile ControlFile(params string[] lines)
        {
            string file = Path.Combine(Root, Guid.NewGuid().ToString("N") + ".cf");
            File.WriteAllLines(file, lines, System.Text.Encoding.GetEncoding(1252));
            return new TM.NutShell.Common.ControlFile.ControlFile(file);
        }

        public string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
        }

        public void Dispose()
        {
            Server.Dispose();
            ConfigSystem?.SetValue(null, configSystem);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Directory.Delete(Root, true);
        }

    }
}
