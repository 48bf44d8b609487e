using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Settings.Models;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Types.RedesignCatalog;
using Xunit;

namespace Next.Shell.WebClient.Tests
{
    public class RedesignTests
    {
        [Fact]
        public async Task Login_AddressNamesTheCatalogueInItsOwnLanguage_AndLogsIn()
        {
            using (var env = new TestEnv())
            {
                string login = await Controller(env, null).LoginAsync("anna", TestEnv.Protect("secret"), null, null);

                // The login address carries the password in plain text, although the settings hold
                // it protected. SID 027001 ends in the language: with language 4 it becomes
                // 027004.
                Assert.Equal(env.Host + "redesign/loginh.aspx?SID=027001&user=anna&PW=secret", login);
                // A session can be read from the redirect only if the login was accepted.
                Assert.NotNull(await SessionAsync(login));
            }
        }

        /// <summary>
        /// SELECTBY 13 searches by REF and 63 by REF2, with the value escaped (a space becomes
        /// %20). Any other SELECTBY is ignored in favour of VIN and KTYPNR. A file with nothing to
        /// search must throw InvalidControlFileException.
        /// </summary>
        [Theory]
        [InlineData(new[] { "[SELECTBY]13", "[SELECT]B-AB 123" }, "&REF=B-AB%20123")]
        [InlineData(new[] { "[SELECTBY]63", "[SELECT]X1" }, "&REF2=X1")]
        [InlineData(new[] { "[SELECTBY]99", "[SELECT]X1", "[VIN]WVW1", "[KTYPNR]12345" }, "&VIN=WVW1&KTYPNR=12345")]
        [InlineData(new[] { "[VIN]WVW1" }, "&VIN=WVW1")]
        [InlineData(new[] { "[KTYPNR]12345" }, "&KTYPNR=12345")]
        [InlineData(new[] { "[SELECTBY]13", "[MCODE]CAXA" }, null)]
        public async Task OpenControlFile_AddressSearchesWhatTheControlFileNames(string[] attributes, string search)
        {
            using (var env = new TestEnv())
            {
                var controller = Controller(env, null);
                // Every row's lines are appended after the [PKW] line.
                var file = env.ControlFile(new[] { "[PKW]" }.Concat(attributes).ToArray());

                if (search == null)
                {
                    await Assert.ThrowsAsync<InvalidControlFileException>(() => controller.OpenControlFileAsync(file));
                }
                else
                {
                    // The control file address spells the session parameter "sid" in lower case,
                    // unlike the "SID" of the login address.
                    Assert.Equal(env.Host + "redesign/loginh.aspx?sid=027001&user=anna&PW=secret" + search, await controller.OpenControlFileAsync(file));
                }
            }
        }

        [Fact]
        public async Task LanguageChange_ShowsInTheNextControlFilesAddress()
        {
            using (var env = new TestEnv())
            {
                var controller = Controller(env, null);

                // The language change shows up in the SID of the next address that is built.
                controller.SetAcceptLanguage(4);

                Assert.Equal(env.Host + "redesign/loginh.aspx?sid=027004&user=anna&PW=secret&VIN=WVW1", await controller.OpenControlFileAsync(env.ControlFile("[PKW]", "[VIN]WVW1")));
            }
        }

        [Fact]
        public async Task ExportBasket_WritesTheFilesFromOotransAndTheSoapService_AndEmptiesTheConfirmedBasket()
        {
            using (var env = new TestEnv())
            {
                Properties.Settings.Default["Next_Shell_WebClient_BasketWebServiceLive_BasketServices"] = env.Host + "redesign/BasketServices.asmx";
                var controller = Controller(env, await SessionAsync(env.Host + "redesign/loginh.aspx?SID=027001&user=anna&PW=secret"));
                bool after = false;
                // The handler confirms the export. The second handler records that the completion
                // event was raised.
                controller.BeforeExportBasketCompleted += (sender, e) => e.ConfirmationResult = true;
                controller.AfterExportBasketCompleted += (sender, e) => after = true;
                string folder = env.Folder("export");

                // A null work task is passed, since the redesign export takes its data from the
                // session.
                await controller.ExportBasketAsync(folder, null, Encoding.UTF8, false);

                // Here TcdBest4 holds only the part lines, with no header line.
                Assert.Equal(new[] { "P;0 986 494 209;2;Bremsbeläge vorne", "P;W 712/75;1;Ölfilter" }, File.ReadAllLines(Path.Combine(folder, "TcdBest4.txt")));
                Assert.Equal(new[] { "W;0101;1.5;Bremsbeläge wechseln", "I;0102;Bremse prüfen" }, File.ReadAllLines(Path.Combine(folder, "Aw5.txt")));
                var instance = XDocument.Load(Path.Combine(folder, "TcdBest3Aw3.xml")).Root.Element("Instances").Element("Instance");
                // Each part description is two texts joined by a space.
                Assert.Equal(new[] { "Bremsbelagsatz Bremsbeläge vorne", "Ölfilter Ölfilter" }, instance.Element("Parts").Elements("Part").Select(part => (string)part.Element("Description")));
                var work = instance.Element("MainWorks").Element("MainWork");
                // The main work carries its id and time, and its included work carries its own id.
                Assert.Equal(new[] { "0101", "1.5", "0102" }, new[] { (string)work.Element("AwId"), (string)work.Element("Time"), (string)work.Element("IncludedWork").Element("AwId") });

                // Confirmed before the export: both baskets are emptied, then AfterExportBasketCompleted is raised.
                Assert.True(after);
                using (var client = new HttpClient())
                {
                    // After the confirmed export the ootrans pages return empty bodies for both
                    // formats.
                    Assert.Empty(await client.GetStringAsync(env.Host + "redesign/ootrans.aspx?KD=anna&PW=secret&FMT=tcdbest3"));
                    Assert.Empty(await client.GetStringAsync(env.Host + "redesign/ootrans.aspx?KD=anna&PW=secret&FMT=aw3"));
                }
            }
        }

        /// <summary>
        /// The controller of the redesign catalogue (system 47 of its configuration is the
        /// server), in language 1, with anna's settings and the session.
        /// </summary>
        private static RedesignContoller Controller(TestEnv env, string sessionId)
        {
            // The configuration is written fresh on every call from the template, with catalogue
            // 27 and this server's address filled in.
            string config = Path.Combine(env.Root, "redesign.ini");
            File.WriteAllText(config, env.Template("redesign.ini"));
            return new RedesignContoller(new RedesignControllerParameters
            {
                RedesignHostUrl = env.Host + "redesign",
                CurrentLanguageId = 1,
                Config = new NextShellConfiguration(config),
                CatalogInfo = TestEnv.Info(TestEnv.RedesignId),
                SettingsController = TestEnv.Settings(new RedesignCatalogSettings
                {
                    Id = TestEnv.RedesignId.ToString(), User = "anna", Password = TestEnv.Protect("secret"), SessionId = sessionId
                })
            });
        }

        /// <summary>
        /// Opens the login page; the session is the "10" argument of the start page it leads to.
        /// </summary>
        private static async Task<string> SessionAsync(string login)
        {
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var response = await client.GetAsync(login);
                // Without a redirect the Location is null, and so is the result. Otherwise the
                // value of the single "10=" query argument is returned, and SingleOrDefault throws
                // if there is more than one.
                return response.Headers.Location?.Query.TrimStart('?').Split('&').Where(argument => argument.StartsWith("10=")).Select(argument => argument.Substring(3)).SingleOrDefault();
            }
        }
    }
}
