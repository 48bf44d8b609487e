using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Next.Shell.Common.CefJsObjects;
using Next.Shell.Common.Logging;
using Next.Shell.Common.Settings.Models;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Types.NextCatalog;
using Next.Shell.WebClient.Types.NextCatalog.Authority;
using TM.NutShell.Common.Logging;
using Xunit;

namespace Next.Shell.WebClient.Tests
{
    public class NextControllerTests
    {
        [Fact]
        public async Task Login_WithTheParametersAuthority_GivesThePortal_AndTheTokenGoesOnLaterCalls()
        {
            using (var env = new TestEnv())
            {
                // The first controller's authority carries the wrong password, so the server must
                // refuse it before the correct login is tried on a new controller.
                using (var refused = env.Next(new SolmevikAuth("anna", TestEnv.Protect("wrong"), "4711", "auth-next", 1)))
                {
                    // The refusal surfaces as NextClientHttpException, which holds the HTTP status
                    // and the text meant for the user interface.
                    var error = await Assert.ThrowsAsync<NextClientHttpException>(() => refused.LoginAsync("anna", TestEnv.Protect("wrong"), "4711", null));
                    Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
                    Assert.Equal("User is not authorized to login on the selected system", error.UiErrorMessage);
                }

                using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
                {
                    string portal = await controller.LoginAsync("anna", TestEnv.Protect("secret"), "4711", null);

                    // The whole address must match: the host, then a token of word characters,
                    // then loginType=1 and lang=1. The lang value is 1 because env.Next defaults
                    // languageId to 1.
                    Assert.Matches("^" + env.Host + @"\?token=\w+&loginType=1&lang=1$", portal);
                    Assert.Equal("anna", (string)(await TestEnv.GetJson(portal))["User"]);
                    // The login also fills in the catalogue version and the customer number on the
                    // controller.
                    Assert.Equal(new[] { "Velsavio", "4711" }, new[] { controller.NextVersion, controller.CustomerNo });

                    // The import answers only the token the login got; the voucher keeps the request's language.
                    var shown = await TestEnv.GetJson(await controller.OpenControlFileAsync(env.ControlFile("[PKW]", "[KTYPNR]12345")));
                    // The KTYPNR value 12345 from the control file becomes the voucher's vehicle
                    // type id.
                    Assert.Equal("12345", (string)shown["Voucher"]["vehicle"]["vehicleType"]["id"]);
                    Assert.Equal("de", (string)shown["VoucherLanguage"]);
                }
            }
        }

        /// <summary>
        /// TestEnv writes the catalogue id into Configuration/Next.ini. Since env.Next gets no
        /// authority, the controller has to choose one that fits that catalogue.
        /// </summary>
        [Theory]
        [InlineData(42, "anna", "secret", "4711")]   // SolmevikAuth
        [InlineData(6, "carla", "pw-carla", "4713")] // CalteVexAuth: the partners' login, the only one of a partner
        [InlineData(196, "ben", "pw-ben", "4712")]   // AlrilixAuth: the server wants ben's trader id 271
        public async Task Login_WithoutAuthority_TakesTheCataloguesAuthority(int catalogId, string user, string password, string customerNo)
        {
            using (var env = new TestEnv(catalogId))
            using (var controller = env.Next())
            {
                // The password is passed in the protected form produced by TestEnv.Protect, as the
                // shell passes it.
                string portal = await controller.LoginAsync(user, TestEnv.Protect(password), customerNo, null);

                Assert.Equal(user, (string)(await TestEnv.GetJson(portal))["User"]);
            }
        }

        [Fact]
        public async Task OpenControlFile_MapsVehicleCustomerAndParts_IntoTheVoucher()
        {
            using (var env = new TestEnv())
            using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
            {
                // The password argument is null here, and the login still succeeds with the
                // authority given to env.Next, which holds the protected password.
                await controller.LoginAsync("anna", null, "4711", null);
                // Each control file line is a bracketed attribute followed by its value. [ARTIKEL]
                // opens a part, which the GENARTNR and ARTIKELNR lines after it fill in.
                var file = env.ControlFile("[PKW]", "[KTYPNR]12345", "[VIN]WVWZZZ1KZAW000001", "[EZ]24.12.2015", "[SELECTBY]13", "[SELECT]B-AB 123",
                    "[KDName]Anna Maria Berg", "[PLZ]10115", "[ARTIKEL]", "[GENARTNR]402", "[ARTIKELNR]0 986 494 209");

                var voucher = (await TestEnv.GetJson(await controller.OpenControlFileAsync(file)))["Voucher"];

                Assert.Equal("12345", (string)voucher["vehicle"]["vehicleType"]["id"]);
                Assert.Equal("WVWZZZ1KZAW000001", (string)voucher["vehicle"]["vin"]);
                // [EZ]24.12.2015 is read as day.month.year and sent as midnight UTC. GetJson turns
                // off date parsing, so the string stays exactly as the server sent it.
                Assert.Equal("2015-12-24T00:00:00Z", (string)voucher["vehicle"]["registrationInformation"]["registrationDate"]);
                // SELECTBY and SELECT together give exactly one control indicator, of type "14".
                Assert.Equal("14", (string)Assert.Single(voucher["controlIndicators"])["type"]);
                Assert.Equal(new[] { "RegistrationNoType=13", "RegistrationNo=B-AB 123" }, Parameters(voucher));
                // The KDName value is split at its first space: "Anna Maria Berg" gives first name
                // "Anna" and last name "Maria Berg".
                Assert.Equal(new[] { "Anna", "Maria Berg", "10115" },
                    new[] { (string)voucher["customer"]["firstName"], (string)voucher["customer"]["lastName"], (string)voucher["customer"]["generalAddress"]["zip"] });
                // The part's GENARTNR 402 becomes its product group id, and ARTIKELNR becomes the
                // supplier article id, spaces included.
                Assert.Equal(402, (int)voucher["parts"][0]["productGroups"][0]["id"]);
                Assert.Equal("0 986 494 209", (string)voucher["parts"][0]["dataSupplierArticleId"]);
            }
        }

        /// <summary>
        /// Each row gives a registration line and SELECTBY in a given order. The expected parameter
        /// order is set per row and does not follow the line order: in the KBANR row,
        /// RegistrationNoType still comes first.
        /// </summary>
        [Theory]
        [InlineData("[SELECT]B-AB 123", "[SELECTBY]13", "RegistrationNo=B-AB 123", "RegistrationNoType=13")]
        [InlineData("[KBANR]0603ABC", "[SELECTBY]13", "RegistrationNoType=13", "RegistrationNo=0603ABC")]
        public async Task OpenControlFile_FillsOneRegistrationIndicator_InAnyOrder(string first, string second, string parameter1, string parameter2)
        {
            using (var env = new TestEnv())
            using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
            {
                await controller.LoginAsync("anna", null, "4711", null);

                var voucher = (await TestEnv.GetJson(await controller.OpenControlFileAsync(env.ControlFile("[PKW]", first, second))))["Voucher"];

                // The two lines must merge into a single indicator, not make one indicator each.
                Assert.Single(voucher["controlIndicators"]);
                Assert.Equal(new[] { parameter1, parameter2 }, Parameters(voucher));
            }
        }

        /// <summary>
        /// For catalogue 27, a BESTPATH control file names a folder, a file name without extension
        /// and the command LOAD.
        /// </summary>
        [Fact]
        public async Task OpenControlFile_OfCatalogue27_SendsTheBestPathXmlReadFromDisk()
        {
            using (var env = new TestEnv(27))
            using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
            {
                await controller.LoginAsync("anna", null, "4711", null);
                string folder = env.Folder("best");
                // FILEN gives "order", and the controller is expected to read order.xml from that
                // folder.
                File.WriteAllText(Path.Combine(folder, "order.xml"), "<Order><Part>4711</Part></Order>");

                var voucher = (await TestEnv.GetJson(await controller.OpenControlFileAsync(
                    env.ControlFile("[BESTPATH]", "[PATH]" + folder, "[FILEN]order", "[COMMAND]LOAD"))))["Voucher"];

                // The voucher carries the XML text unchanged in TcdBest3Aw3Xml.
                Assert.Equal("<Order><Part>4711</Part></Order>", (string)voucher["TcdBest3Aw3Xml"]);
            }
        }

        [Fact]
        public async Task ExportBasket_WritesTheOrderFiles_InUtf8AndCodePage1252()
        {
            using (var env = new TestEnv())
            using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
            {
                // The work task id comes from the portal address of the import and picks the
                // basket to export.
                string workTask = await ImportVoucherAsync(env, controller);
                string utf8 = env.Folder("utf8"), ansi = env.Folder("ansi");
                var cp1252 = Encoding.GetEncoding(1252);

                await controller.ExportBasketAsync(utf8, workTask, Encoding.UTF8, false);
                // The same basket goes to a second folder in code page 1252, with the last
                // argument true. The assertions below compare the results of the two calls.
                await controller.ExportBasketAsync(ansi, workTask, cp1252, true);

                // The first line of TcdBest3 is a fixed prefix followed by the Windows user name,
                // padded with spaces to 299 characters. TcdBest4 uses its own prefix.
                string header = "0401000D  001" + Environment.UserName;
                var parts = File.ReadAllLines(Path.Combine(utf8, "TcdBest3.txt"), Encoding.UTF8);
                // After the header, each part is one "P;" line with article number, quantity and
                // description. The umlauts show that the file decodes as UTF-8.
                Assert.Equal(new[] { header.PadRight(299), "P;0 986 494 209;2;Bremsbeläge vorne", "P;W 712/75;1;Ölfilter" }, parts);
                Assert.Equal(("0421000D  001" + Environment.UserName).PadRight(299), File.ReadLines(Path.Combine(utf8, "TcdBest4.txt")).First());
                // TcdBest5 repeats the part lines of TcdBest3 after its own first line.
                Assert.Equal(parts.Skip(1), File.ReadLines(Path.Combine(utf8, "TcdBest5.txt")).Skip(1));
                Assert.Contains("I;0102;Bremse prüfen", File.ReadAllLines(Path.Combine(utf8, "Aw3.txt"), Encoding.UTF8));
                Assert.Equal("Bremsbeläge vorne", (string)XDocument.Load(Path.Combine(utf8, "TcdBest3Aw3.xml")).Root.Element("Part").Attribute("Description"));

                // Code page 1252: the XML names its encoding; included works are hidden.
                var xml = XDocument.Load(Path.Combine(ansi, "TcdBest3Aw3.xml"));
                Assert.Equal("windows-1252", xml.Declaration.Encoding, ignoreCase: true);
                Assert.Equal("Bremsbeläge vorne", (string)xml.Root.Element("Part").Attribute("Description"));
                Assert.Empty(xml.Root.Descendants("IncludedWork"));
                // The 1252 file decoded with code page 1252 gives the same lines as the UTF-8 one,
                // so only the bytes differ.
                Assert.Equal(parts, File.ReadAllLines(Path.Combine(ansi, "TcdBest3.txt"), cp1252));
                // With the flag set, Aw4 keeps only the main work "W" line and has no "I" line for
                // the included work.
                Assert.Equal(new[] { "W;0101;1.5;Bremsbeläge wechseln" }, File.ReadAllLines(Path.Combine(ansi, "Aw4.txt"), cp1252));
            }
        }

        [Fact]
        public async Task CloseExportedOrder_OfCatalogue27_OrdersTheExportedParts()
        {
            using (var env = new TestEnv(27))
            using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
            {
                string workTask = await ImportVoucherAsync(env, controller);
                string folder = env.Folder("order");
                await controller.ExportBasketAsync(folder, workTask, Encoding.UTF8, false);

                // Closing the order after the export orders the exported parts.
                await controller.CloseExportedOrder(workTask);

                await controller.ExportBasketAsync(folder, workTask, Encoding.UTF8, false);
                // Exporting again gives only the header line, because the ordered parts have left
                // the basket.
                Assert.Single(File.ReadAllLines(Path.Combine(folder, "TcdBest3.txt")));
            }
        }

        [Fact]
        public async Task ShellMetaData_AndElasticLogs_ReachTheServer()
        {
            using (var env = new TestEnv())
            using (var controller = env.Next(new SolmevikAuth("anna", TestEnv.Protect("secret"), "4711", "auth-next", 1)))
            {
                await controller.LoginAsync("anna", null, "4711", null);
                // The shell meta data goes to shell.log as a line that starts with the user name
                // and contains the JSON of the meta object.
                await controller.LogShellMetaData(new NextTMJSShellMeta { Catalog = "Next (Universal)" });
                Assert.Matches("^anna .*\"Catalog\":\"Next \\(Universal\\)\"", File.ReadAllText(Path.Combine(env.Logs, "shell.log")));

                var settings = TestEnv.Settings(new CatalogSettings { Id = TestEnv.NextId.ToString(), User = "anna", CustomerNumber = "4711", SelectedSystemUrl = env.Host });
                // The tracer is built directly, with its own NextClient on the "/log/" path. Its
                // records land in a next-shell-*.log file in the same Logs folder.
                ITracer tracer = new ElasticNextClient(TestEnv.Info(TestEnv.NextId), settings, new NextClient(env.Host, "/log/", null));
                tracer.Critical(new InvalidOperationException("broken"));
                tracer.Error("error");
                tracer.Info("info");
                tracer.Warning("warning");
                tracer.Log("verbose", TraceEventType.Verbose);
                await tracer.LogAsync(new ElasticDmsLog { SelectedDms = "DmsA", CatalogId = "42" }, TraceEventType.Information);

                // The six expected lines are the five tracer calls plus LogAsync. Writes arrive
                // asynchronously, so the loop polls up to 100 times, 50 ms apart, for about five
                // seconds.
                string[] lines = new string[0];
                for (int i = 0; i < 100 && lines.Length < 6; i++)
                {
                    Thread.Sleep(50);
                    // Before the first write there is no file yet, so the lines read so far are
                    // kept. SingleOrDefault allows at most one matching file.
                    string file = Directory.GetFiles(env.Logs, "next-shell-*.log").SingleOrDefault();
                    lines = file == null ? lines : File.ReadAllLines(file);
                }

                var logs = lines.Select(JObject.Parse).ToArray();
                // The DMS record is the one that has SelectedDms, and the traced records are the
                // ones that have LogType.
                Assert.Equal("DmsA", (string)Assert.Single(logs, log => log["SelectedDms"] != null)["SelectedDms"]);
                // ToDictionary throws on a repeated LogType, so each level must occur exactly
                // once.
                var traced = logs.Where(log => log["LogType"] != null).ToDictionary(log => (string)log["LogType"]);
                // Info is logged under the name "Information", and Log with Verbose under
                // "Verbose".
                Assert.Equal(new[] { "Critical", "Error", "Information", "Verbose", "Warning" }, traced.Keys.OrderBy(key => key));
                Assert.Equal("broken", (string)traced["Critical"]["Ex"]["Message"]);
                Assert.Equal("warning", (string)traced["Warning"]["Message"]);
                // Every traced record takes the user and customer number from the settings and
                // SystemName from the catalogue info's SystemDisplayName.
                Assert.All(traced.Values, log => Assert.Equal(new[] { "anna", "4711", "Next Shell" },
                    new[] { (string)log["UserName"], (string)log["CustomerNo"], (string)log["SystemName"] }));
            }
        }

        [Fact]
        public async Task BeforeLogin_SetAcceptLanguageAndLogShellMetaData_SendNothing()
        {
            using (var env = new TestEnv())
            using (var controller = env.Next())
            {
                controller.SetAcceptLanguage();
                controller.SetAcceptLanguage(4);
                await controller.LogShellMetaData(new NextTMJSShellMeta());

                // No log file was written, so the Logs folder was never created.
                Assert.False(Directory.Exists(env.Logs));
                // Even with no session, SetAcceptLanguage(4) stores the language id in the
                // controller's parameters.
                Assert.Equal(4, controller.Parameters.CurrentLanguageId);
            }
        }

        /// <summary>
        /// Logs in and imports a control file; the work task is the one of the portal address.
        /// </summary>
        private static async Task<string> ImportVoucherAsync(TestEnv env, NextController controller)
        {
            await controller.LoginAsync("anna", null, "4711", null);
            string portal = await controller.OpenControlFileAsync(env.ControlFile("[PKW]", "[KTYPNR]12345"));
            // Everything after "workTaskId=" up to the end of the address is taken as the work
            // task id.
            return portal.Substring(portal.IndexOf("workTaskId=") + "workTaskId=".Length);
        }

        private static string[] Parameters(JToken voucher)
        {
            // Turns the parameters of the first control indicator into "id=value" strings, in the
            // order the voucher holds them.
            return voucher["controlIndicators"][0]["parameters"].Select(parameter => (string)parameter["id"] + "=" + (string)parameter["value"]).ToArray();
        }
    }
}
