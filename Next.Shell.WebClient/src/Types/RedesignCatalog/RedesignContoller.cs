/*
 * Builds login addresses for a web catalogue and exports its parts and repair-time baskets to
 * disk. LoginAsync and OpenControlFileAsync only compose URLs that carry a session id made from
 * the catalogue and language ids, the user and the decrypted password. OpenControlFileAsync also
 * adds reference or vehicle keys taken from a single [PKW] control-file command. ExportBasketAsync
 * needs a stored session id; it then runs six HTTP downloads and one XML export built from SOAP
 * basket calls in parallel. If a BeforeExportBasketCompleted handler confirmed, it then empties
 * both server baskets and raises AfterExportBasketCompleted. SetAcceptLanguage changes the
 * language id that all these calls read from the shared parameters object.
 */
namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using ExportBasket;
    using BasketWebService;
    using BasketWebServiceIntegration;
    using BasketWebServiceLive;
    using Common;
    using Next.Shell.Common.Settings.Models;
    using Next.Shell.Common.Translations;
    using MILATIA.Serialization;
    using Exceptions;
    using TM.NutShell.Common.ControlFile;
    using TM.NutShell.Common.Extensions;
    using TM.Protect.ProtectAPI;
    using InvalidControlFileException = Exceptions.InvalidControlFileException;
    public class RedesignContoller : Controller, IExportBasketEvents
    {
        /// <summary>
        /// Shared state for every call: settings, catalogue config, host URL, logger and the
        /// current language id, which SetAcceptLanguage overwrites.
        /// </summary>
        private readonly RedesignControllerParameters parameters;
        /// <summary>
        /// One client per controller, reused by all six parallel ootrans downloads of an export.
        /// </summary>
        private HttpClient ooTransClient;
        public RedesignContoller(RedesignControllerParameters redesignParameters)
        {
            this.parameters = redesignParameters;
            this.ooTransClient = new HttpClient();
        }
        /// <summary>
        /// Raised before any request is sent; a handler may set ConfirmationResult, which is read
        /// only after every export task has finished.
        /// </summary>
        public event EventHandler<ExportBasket.BeforeExportBasketArgs> BeforeExportBasketCompleted;
        /// <summary>
        /// Raised only when the baskets were deleted after a confirmed export.
        /// </summary>
        public event EventHandler AfterExportBasketCompleted;
        public override async Task ExportBasketAsync(string exportPath, string worktaskId, System.Text.Encoding encoding, bool hideIncludedWorks)
        {
            // The same settings object is used both as catalogue settings (user, password) and as
            // redesign settings (session id); the second cast throws InvalidCastException if it
            // lacks that interface.
            var catalogSettings =
                (ICatalogSettings)this.parameters.SettingsController.Settings.GetSettings(
                    this.parameters.CatalogInfo.Id.ToString());
            var redesignSettings = (IRedesignCatalogSettings)catalogSettings;
            // Without a session id the SOAP header cannot be filled, so the method returns
            // silently: no files are written and neither event is raised.
            if (string.IsNullOrWhiteSpace(redesignSettings.SessionId))
            {
                return;
            }
            var user = catalogSettings.User;
            var pass = ProtectionService.DecryptInMemoryData(catalogSettings.Password);
            var languageId = this.parameters.CurrentLanguageId.ToString();
            var catId = this.parameters.Config.CatalogId;
            var onBeforeExportBasketEventArgs = new BeforeExportBasketArgs
            {
                ConfirmationResult = false
            };
            this.BeforeExportBasketCompleted?.Invoke(this, onBeforeExportBasketEventArgs);
            // Six text downloads plus one XML export.
            Task[] tasks = new Task[7];
            BasketServiceHelper basketServiceHelper = new BasketServiceHelper(
                this.parameters.Config.Urls,
                this.parameters.RedesignHostUrl);
            // Dynamic, because the live, integration and default service proxies are distinct
            // types with the same members; the helper decides from the configured URLs and host
            // URL which one to use.
            dynamic basketServices = null;
            if (basketServiceHelper.IsLive)
            {
                basketServices = new BasketWebServiceLive.BasketServices();
                basketServices.ManagedSoapHeaderValue =
                    new BasketWebServiceLive.ManagedSoapHeader { _SID = redesignSettings.SessionId };
            }
            else if (basketServiceHelper.IsIntegration)
            {
                basketServices = new BasketWebServiceIntegration.BasketServices();
                basketServices.ManagedSoapHeaderValue =
                    new BasketWebServiceIntegration.ManagedSoapHeader { _SID = redesignSettings.SessionId };
            }
            else
            {
                basketServices = new BasketWebService.BasketServices();
                basketServices.ManagedSoapHeaderValue =
                    new BasketWebService.ManagedSoapHeader { _SID = redesignSettings.SessionId };
            }
            // Each text export passes mode "1" and differs only in format name and target file
            // name.
            tasks[0] = Task.Run(() => this.ExportBasketToDiskAsync(
                "tcdbest3",
                Path.Combine(exportPath, "TcdBest3.txt"),
                user,
                pass,
                languageId,
                "1",
                catId,
                encoding));
            tasks[1] = Task.Run(() => this.ExportBasketToDiskAsync(
                "tcdbest4",
                Path.Combine(exportPath, "TcdBest4.txt"),
                user,
                pass,
                languageId,
                "1",
                catId,
                encoding));
            tasks[2] = Task.Run(() => this.ExportBasketToDiskAsync(
                "tcdbest5",
                Path.Combine(exportPath, "TcdBest5.txt"),
                user,
                pass,
                languageId,
                "1",
                catId,
                encoding));
            tasks[3] = Task.Run(() => this.ExportBasketToDiskAsync(
                "aw3",
                Path.Combine(exportPath, "Aw3.txt"),
                user,
                pass,
                languageId,
                "1",
                catId,
                encoding));
            tasks[4] = Task.Run(() => this.ExportBasketToDiskAsync(
                "aw4",
                Path.Combine(exportPath, "Aw4.txt"),
                user,
                pass,
                languageId,
                "1",
                catId,
                encoding));
            tasks[5] = Task.Run(() => this.ExportBasketToDiskAsync(
                "aw5",
                Path.Combine(exportPath, "Aw5.txt"),
                user,
                pass,
                languageId,
                "1",
                catId,
                encoding));
            // The XML export reuses the SOAP proxy chosen above, so it reads the same session's
            // baskets.
            tasks[6] = Task.Run(
                () => this.ExportExportBasketTcdbest3Aw3Xml(
                    Path.Combine(
                        exportPath,
                        "TcdBest3Aw3.xml"),
                    (object)basketServices,
                    this.parameters.CurrentLanguageId,
                    encoding));
            // If any task fails, the exception surfaces here and the confirmed deletion below is
            // skipped, so a failed export never empties the baskets.
            await Task.WhenAll(tasks);
            // Both basket delete calls run before the After event, and only when a handler set the
            // confirmation.
            if (onBeforeExportBasketEventArgs.ConfirmationResult)
            {
                ((dynamic)basketServices).DeletePartsBasket(0);
                ((dynamic)basketServices).DeleteRepairTimesBasket(0);
                this.AfterExportBasketCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task ExportBasketToDiskAsync(
            string format,
            string file,
            string user,
            string pass,
            string languageId,
            string mode,
            string catId,
            System.Text.Encoding encoding)
        {
            // Holds the real status once a response arrives; if GetAsync itself throws, the
            // wrapped exception reports this initial value instead.
            HttpStatusCode status = HttpStatusCode.SeeOther;
            try
            {
                // Every query value is percent-encoded; VER is fixed at 1.
                string requestUri = this.parameters.RedesignHostUrl
                    + "/ootrans.aspx?KD="
                    + EscapeQueryValue(user)
                    + "&PW="
                    + EscapeQueryValue(pass)
                    + "&FMT="
                    + EscapeQueryValue(format)
                    + "&VER=1&SPR="
                    + EscapeQueryValue(languageId)
                    + "&MODE="
                    + EscapeQueryValue(mode)
                    + "&KAT="
                    + EscapeQueryValue(catId);
                var response = await this.ooTransClient.GetAsync(requestUri);
                status = response.StatusCode;
                // A non-success status throws HttpRequestException, which the catch wraps together
                // with that status.
                response.EnsureSuccessStatusCode();
                var content = await response.Content.ReadAsStringAsync();
                // The response text is written as a whole to the target file in the requested
                // encoding.
                content.WriteToDisk(file, this.parameters.Logger, encoding);
            }
            catch (HttpRequestException ex)
            {
                throw new NextClientHttpException(string.Empty, status, ex);
            }
        }

        private async Task ExportExportBasketTcdbest3Aw3Xml(
            string path,
            dynamic basketServices,
            int languageId,
            System.Text.Encoding encoding)
        {
            // One document holding one instance, which collects both parts and main works.
            var xmlDoc = new Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket.Document();
            Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket.Instance instance =
                new Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket.Instance();
            // The two SOAP reads run concurrently; each continuation runs only if its call
            // completed, otherwise it is cancelled and the WhenAll below throws.
            Task[] tasks = new[]
            {
                Task.Run(() => basketServices.GetPartsBasketExtended_V2(languageId, 0))
                    .ContinueWith(
                        t =>
                        {
                            // Items are added only for error code 0 and a non-empty list; other
                            // results leave the list empty and the XML is still written.
                            if (t.Result?.ErrorCode == 0 && t.Result.Items?.Length > 0)
                            {
                                int i = 0;
                                while (i < t.Result.Items.Length)
                                {
                                    // Positions are 1-based: the third item becomes position 3.
                                    instance.Parts.Add(
                                        new Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket.Part(
                                            i + 1,
                                            t.Result.Items[i]));
                                    i++;
                                }
                            }
                        },
                        TaskContinuationOptions.OnlyOnRanToCompletion),
                Task.Run(() => basketServices.GetRepairTimesBasket_V2(languageId, 0))
                    .ContinueWith(
                        t =>
                        {
                            if (t.Result?.ErrorCode == 0 && t.Result.Items?.Length > 0)
                            {
                                int i = 0;
                                while (i < t.Result.Items.Length)
                                {
                                    // Repair times become main works, numbered from 1 the same way
                                    // as parts.
                                    instance.MainWorks.Add(
                                        new Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket.MainWork(
                                            i + 1,
                                            t.Result.Items[i]));
                                    i++;
                                }
                            }
                        },
                        TaskContinuationOptions.OnlyOnRanToCompletion)
            };
            await Task.WhenAll(tasks);
            // Added only after both lists are filled, so the serialized document is complete.
            xmlDoc.Instances.Add(instance);
            string xml = XmlSerializer.SerializeToString(xmlDoc);
            // Nothing is written when serialization yields null.
            xml?.WriteToDisk(path, this.parameters.Logger, encoding);
        }

        public override async Task<string> LoginAsync(
            string user,
            string pass,
            string customerNo,
            int? traderId)
        {
            // Throws FormatException if the configured catalogue id is not numeric.
            int catalogId = int.Parse(this.parameters.Config.CatalogId);
            // The SID is the catalogue id and the catalogue's language id each padded to three
            // digits, e.g. catalogue 7 and language 1 give "007001".
            return await Task.Run(() => this.parameters.RedesignHostUrl
                                        + "/loginh.aspx?SID="
                                        + catalogId.ToString("D3")
                                        + this.parameters.CurrentLanguageId.ToString("D3")
                                        + "&user="
                                        + EscapeQueryValue(user)
                                        + "&PW="
                                        + EscapeQueryValue(ProtectionService.DecryptInMemoryData(pass)));
        }

        public override async Task<string> OpenControlFileAsync(ControlFile controlfile)
        {
            // Only commands keyed [PKW] that carry attributes count; a null control file or
            // command list gives null here.
            var commands = controlfile?.GetControlFileCommands()?.Where(c => c.Key == "[PKW]" && c.Attributes.Count > 0);
            // Exactly one such command is required; zero, several or a null list fall through to
            // the exception at the end.
            if (commands?.Count() == 1)
            {
                int catalogId = int.Parse(this.parameters.Config.CatalogId);
                var settings =
                    (ICatalogSettings)this.parameters.SettingsController.Settings.GetSettings(
                        this.parameters.CatalogInfo.Id.ToString());
                string user = settings.User;
                string pass = ProtectionService.DecryptInMemoryData(settings.Password);
                // D3 pads to at least three digits but does not truncate, so catalogue 1234 with
                // language 2 gives "1234002".
                string sid = catalogId.ToString("D3") + this.parameters.CurrentLanguageId.ToString("D3");
                // Attributes are read with SingleOrDefault, so a repeated key such as two [VIN]
                // entries throws InvalidOperationException.
                var cmd = commands.ElementAt(0);
                // Lookup order is: reference search, then VIN (with or without type number), then
                // type number alone; the first match wins.
                var selectBy = this.GetSelectBy(cmd);
                if (!string.IsNullOrEmpty(selectBy))
                {
                    // A known [SELECTBY] code without a [SELECT] value does not stop the search;
                    // the VIN and type-number branches are tried next.
                    var select = cmd.Attributes.SingleOrDefault(a => a.Key == "[SELECT]");
                    if (!string.IsNullOrEmpty(select?.Value))
                    {
                        // The parameter name comes from GetSelectBy, e.g. [SELECTBY] "13" with
                        // [SELECT] "X1" appends "&REF=X1".
                        return await Task.Run(
                                   () => this.parameters.RedesignHostUrl
                                         + "/loginh.aspx?sid="
                                         + sid
                                         + "&user="
                                         + EscapeQueryValue(user)
                                         + "&PW="
                                         + EscapeQueryValue(pass)
                                         + "&"
                                         + selectBy
                                         + "="
                                         + EscapeQueryValue(select.Value));
                    }
                }
                var vin = cmd.Attributes.SingleOrDefault(a => a.Key == "[VIN]");
                if (!string.IsNullOrEmpty(vin?.Value))
                {
                    // When both VIN and type number are present, both go into the address.
                    var kTypeNrVin = cmd.Attributes.SingleOrDefault(a => a.Key == "[KTYPNR]");
                    if (!string.IsNullOrEmpty(kTypeNrVin?.Value))
                    {
                        return await Task.Run(
                                   () => this.parameters.RedesignHostUrl
                                         + "/loginh.aspx?sid="
                                         + sid
                                         + "&user="
                                         + EscapeQueryValue(user)
                                         + "&PW="
                                         + EscapeQueryValue(pass)
                                         + "&VIN="
                                         + EscapeQueryValue(vin.Value)
                                         + "&KTYPNR="
                                         + EscapeQueryValue(kTypeNrVin.Value));
                    }
                    // VIN without a type number.
                    return await Task.Run(
                               () => this.parameters.RedesignHostUrl
                                     + "/loginh.aspx?sid="
                                     + sid
                                     + "&user="
                                     + EscapeQueryValue(user)
                                     + "&PW="
                                     + EscapeQueryValue(pass)
                                     + "&VIN="
                                     + EscapeQueryValue(vin.Value));
                }
                // Reached only when no reference search and no VIN applied.
                var kTypeNr = cmd.Attributes.SingleOrDefault(a => a.Key == "[KTYPNR]");
                if (!string.IsNullOrEmpty(kTypeNr?.Value))
                {
                    return await Task.Run(
                               () => this.parameters.RedesignHostUrl
                                     + "/loginh.aspx?sid="
                                     + sid
                                     + "&user="
                                     + EscapeQueryValue(user)
                                     + "&PW="
                                     + EscapeQueryValue(pass)
                                     + "&KTYPNR="
                                     + EscapeQueryValue(kTypeNr.Value));
                }
            }
            // Thrown when no single [PKW] command exists or it has none of the usable attributes.
            throw new InvalidControlFileException("OpenControlFileAsync tried to open an invalid controlfile.");
        }

        /// <summary>
        /// The catalogue's language goes into the following login, control file and export
        /// addresses and the SOAP calls.
        /// </summary>
        public override void SetAcceptLanguage(short languageId)
        {
            this.parameters.CurrentLanguageId = languageId;
        }

        private string GetSelectBy(ControlFileCommand command)
        {
            // Maps the [SELECTBY] value to a query parameter name; any value other than "13" or
            // "63", empty or missing, gives null and disables the reference search.
            var searchBy = command.Attributes.SingleOrDefault(a => a.Key == "[SELECTBY]");
            if (!string.IsNullOrEmpty(searchBy?.Value))
            {
                if (searchBy.Value == "13")
                {
                    return "REF";
                }
                else if (searchBy.Value == "63")
                {
                    return "REF2";
                }
            }
            return null;
        }

        private static string EscapeQueryValue(string value)
        {
            // Null becomes an empty value; Uri.EscapeDataString percent-encodes reserved
            // characters, e.g. "a&b" becomes "a%26b", so a value cannot split the query.
            return value == null ? string.Empty : Uri.EscapeDataString(value);
        }
    }
}
