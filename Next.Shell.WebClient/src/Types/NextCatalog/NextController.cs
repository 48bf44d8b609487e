/*
 * Connects the shell to a catalogue web service through several web clients that share one request
 * head. A login posts credentials through an authority object, and the token, schema and language
 * it returns are set as default headers on the login, DMS and log clients, plus a basket client
 * for one catalogue and version pair. Every later public call that checks authorization needs that
 * login first, because it throws when no token is held. Control files become import requests whose
 * response gives the portal URL. A basket export runs four DMS requests in parallel and writes
 * their payloads as files, keeping ERP item information that CloseExportedOrder later posts to the
 * basket service.
 */
using Newtonsoft.Json;
using Next.Shell.Common.CefJsObjects;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Interfaces;
using Next.Shell.WebClient.Types.Common;
using Next.Shell.WebClient.Types.NextCatalog.Authority;
using Next.Shell.WebClient.Types.NextCatalog.ExportBasket;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.Extensions;

namespace Next.Shell.WebClient.Types.NextCatalog
{
    public sealed class NextController : Common.Controller, INextController, ICloseOrder, ILogController
    {
        /// <summary>
        /// Service base paths under the host; the basket and logging paths are joined with
        /// hostAddress when their clients are created at login.
        /// </summary>
        private const string AuthorityV1 = "/data/TM.Next.Authority/api/shell/login/v1/";
        private const string DmsV1 = "/data/TM.Next.Dms/api/portal/service/v1/Gsi/";
        private static readonly string BasketV1 = "/data/TM.Next.Basket/external/basket/";

        private const string Logging = "/data/TM.Next.Logging/log/";

        /// <summary>
        /// Resource paths that are posted relative to a client's base path; the import and tcdbest
        /// ones go to the DMS client.
        /// </summary>
        private const string ImportVoucher = "ImportVoucher";
        private const string Login = "hiddenLogin/ShowPortal";
        private const string CloseOrder = "OrderItemsByWorkTask";
        private const string TcdBest3Aw3Xml = "tcdbest/CreateTcdBest3Aw3Xml";
        private const string TcdBest3Aw3Txt = "tcdbest/CreateTcdBest3Aw3Txt";
        private const string TcdBest4Aw4Txt = "tcdbest/CreateTcdBest4Aw4Txt";
        private const string TcdBest5Aw5Txt = "tcdbest/CreateTcdBest5Aw5Txt";
        private const string ImportTcdBest3Aw3Xml = "tcdbest/ImportTcdBest3Aw3Xml";

        /// <summary>
        /// File names written into the export folder; each export response fills one or two of
        /// them.
        /// </summary>
        private const string TcdBest3Aw3XmlFileName = "TcdBest3Aw3.xml";
        private const string TcdBest3TxtFileName = "TcdBest3.txt";
        private const string Aw3TxtFileName = "Aw3.txt";
        private const string TcdBest4TxtFileName = "TcdBest4.txt";
        private const string Aw4TxtFileName = "Aw4.txt";
        private const string TcdBest5TxtFileName = "TcdBest5.txt";
        private const string Aw5TxtFileName = "Aw5.txt";

        /// <summary>
        /// Header templates whose {0} takes the Windows user name; the result is passed through
        /// CompleteLineWhiteWhitespace(299) and put in front of the matching text export.
        /// </summary>
        private const string TcdBest3TxtHeaderLine = "0401000D  001{0}";
        private const string TcdBest45TxtHeaderLine = "0421000D  001{0}";

        private readonly string hostAddress;
        /// <summary>
        /// Not readonly, because Dispose sets the login and DMS clients to null.
        /// </summary>
        private IWebClient authClient;
        private IWebClient dmsClient;
        private IWebClient basketClient;
        private IWebClient logClient;
        /// <summary>
        /// Null until login and again after Dispose; its Token is what IfNotAuthorizedThrow checks.
        /// </summary>
        private RequestHead requestHead;
        /// <summary>
        /// Written by each export continuation, so after ExportBasketAsync it holds the value of
        /// whichever continuation ran last; CloseExportedOrder sends it.
        /// </summary>
        private IEnumerable<ItemErpInformationDto> itemErpInformations;
        private readonly ISettingsController settingsController;

        /// <summary>
        /// The host, the login and DMS clients, the authority and the language of the catalogue.
        /// </summary>
        public NextControllerParameters Parameters
        {
            get;
        }

        public string NextVersion
        {
            get;
            private set;
        }

        public string CustomerNo
        {
            get;
            private set;
        }

        /// <summary>
        /// No request is made here; the clients carry no token until InitRequestHeadAsync runs.
        /// </summary>
        public NextController(NextControllerParameters parameters, SecurityProtocolType securityProtocol, ISettingsController settingsController)
        {
            Parameters = parameters;
            hostAddress = parameters.Host;
            this.settingsController = settingsController;

            authClient = parameters.LoginClient;
            dmsClient = parameters.DmsClient;
            logClient = parameters.LogClient;

            // This sets the protocol process-wide through ServicePointManager, so it affects every
            // HTTP connection in the application, not just this controller's.
            ServicePointManager.SecurityProtocol = securityProtocol;
        }

        public async Task LogShellMetaData(NextTMJSShellMeta tMJSShellMeta)
        {
            // Before login there is no log client, and nothing is sent.
            if (logClient != null)
                await logClient.PostAsync("shell", tMJSShellMeta);
        }

        /// <summary>
        /// The compiler fills callerName with the calling member, so a call from LoginAsync reports
        /// "Caller[LoginAsync]".
        /// </summary>
        [DebuggerStepThrough]
        protected override void IfNotAuthorizedThrow([CallerMemberName] string callerName = null)
        {
            if (string.IsNullOrWhiteSpace(requestHead?.Token))
            {
                throw new NotAuthorizedException($"NextController is not authorized. Caller[{callerName}]");
            }
        }

        protected override async Task InitRequestHeadAsync(string user,
            string pass, string customerNo, int? traderId, string externalSessionId = null)
        {
            // method is overwritten, because we need to add the token to the dms clients. The
            // authority of the parameters goes first; without one it is chosen by catalogue.
            var authority = Parameters.Authority ?? this.GetAuthority(user, pass, customerNo, traderId, externalSessionId);
            // The authority supplies both the resource and the body; the response data carries the
            // token, schema, customer number and version used below.
            var response = await authClient.PostAsync<GetAuthTokenResponse>(authority.GetAuthTokenMethod, authority.Request);

            // create the request head which will be used by all following requests

            requestHead = new RequestHead
            {
                Language = LanguageManager.Instance.GetLanguageMapping(Parameters.CurrentLanguageId),
                Schema = response.Data.Schema,
                Token = response.Data.Token
            };

            CustomerNo = response.Data.CustomerNo;
            NextVersion = response.Data.NextVersion;

            // Without a log client of the parameters, one is created at login; before it,
            // LogShellMetaData sends nothing and SetAcceptLanguage leaves it out.
            logClient = Parameters.LogClient ?? new NextClient(hostAddress, Logging, GetProxy());

            // Setting the head as default headers makes every later request on these clients carry
            // the token, schema and language without passing them again.
            authClient.SetDefaultRequestHeaders(requestHead);
            dmsClient.SetDefaultRequestHeaders(requestHead);
            logClient.SetDefaultRequestHeaders(requestHead);

            // Cached configuration, the same source GetAuthority reads the catalogue id from.
            var config = NextShellConfig.Factory.Create(useCached: true);

            // The basket client exists only for catalogue 27 on the "Velsavio" version. Without
            // it, CloseExportedOrder does nothing.
            if ((config.CatalogId == 27) && (NextVersion == "Velsavio"))
            {
                basketClient = new NextClient(hostAddress, BasketV1, GetProxy());
                basketClient.SetDefaultRequestHeaders(requestHead);
            }
        }

        [DebuggerStepThrough]
        protected override void Dispose(bool disposing)
        {
            // disposedValue makes a second call do nothing; after the first, IfNotAuthorizedThrow
            // fails because the request head is gone.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (authClient != null)
                    {
                        authClient.Dispose();
                        authClient = null;
                    }

                    if (dmsClient != null)
                    {
                        dmsClient.Dispose();
                        dmsClient = null;
                    }

                    requestHead = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// The parameterless overload is called on each client; the log client may still be null
        /// before login, hence the null check.
        /// </summary>
        public override void SetAcceptLanguage()
        {
            authClient.SetDefaultRequestHeaders();
            dmsClient.SetDefaultRequestHeaders();
            logClient?.SetDefaultRequestHeaders();
        }

        /// <summary>
        /// The catalogue's language goes on the following requests; before login it is the
        /// language the login takes.
        /// </summary>
        public override void SetAcceptLanguage(short languageId)
        {
            // Stored before the null check, so a language chosen before login reaches the
            // authority, the request head and the returned URL.
            Parameters.CurrentLanguageId = languageId;
            if (requestHead == null)
                return;

            // The head is shared, so changing its language and resetting the headers updates all
            // clients; the basket client exists only in one case.
            requestHead.Language = LanguageManager.Instance.GetLanguageMapping(languageId);
            authClient.SetDefaultRequestHeaders(requestHead);
            dmsClient.SetDefaultRequestHeaders(requestHead);
            logClient.SetDefaultRequestHeaders(requestHead);
            basketClient?.SetDefaultRequestHeaders(requestHead);
        }

        public override async Task<string> LoginAsync(string user,
            string pass, string customerNo, int? traderId, string externalSessionId = null)
        {
            await InitRequestHeadAsync(user, pass, customerNo, traderId, externalSessionId);

            // An empty token from the service raises NotAuthorizedException here instead of a URL
            // being returned.
            this.IfNotAuthorizedThrow();

            var builder = new UriBuilder(hostAddress);
            // The token and the catalogue's language id go straight into the query string of the
            // portal URL that is returned.
            return $"{hostAddress}?token={requestHead.Token}&loginType=1&lang={Parameters.CurrentLanguageId}";
        }

        public override async Task<string> OpenControlFileAsync(TM.NutShell.Common.ControlFile.ControlFile controlfile)
        {
            this.IfNotAuthorizedThrow();
            using (var mapper = new ControlFileMapper())
            {
                dynamic request = new ExpandoObject();
                // Each call gets a fresh GUID as its work task id.
                request.workTaskId = Guid.NewGuid().ToString();

                string portalUrl = string.Empty;
                // The mapper fills the request from the control file, using the nat code search
                // flag from the general settings; when it returns false no request is made.
                if (mapper.ProcessCommands(ref request, controlfile, settingsController.Settings.GetSettings<GeneralSettings>().IsNatCodeSearchEnabled))
                {

                    // A mapper flag set during ProcessCommands picks the TcdBest3Aw3 import
                    // resource instead of the voucher import.
                    ClientResponse<ImportVoucherResponse> response = await dmsClient.PostAsync<ImportVoucherResponse>(mapper.IsTcdBest3Aw3Load? ImportTcdBest3Aw3Xml: ImportVoucher, request);
                    portalUrl = response?.Data?.PortalUrl;
                }

                // A failed mapping and a response without a portal URL both end here in
                // PortalNotFoundException.
                if (string.IsNullOrWhiteSpace(portalUrl))
                {
                    throw new PortalNotFoundException("PortalUrl can not be null empty or whitespace");
                }

                return portalUrl;
            }
        }

        public override async Task ExportBasketAsync(string exportPath, string worktaskId, Encoding encoding, bool hideIncludedWorks)
        {
            this.IfNotAuthorizedThrow();

            // The four requests run at the same time. Each ContinueWith runs whether its request
            // succeeded or failed; on failure, reading t.Result throws AggregateException, which
            // faults that continuation.
            var tasks = new Task[]
            {
                Task.Run(() =>
                {
                    return ExportTcdBestAsync<TcdBest3Aw3XmlResponse>(TcdBest3Aw3Xml, worktaskId, hideIncludedWorks);
                }).ContinueWith(t =>
                {
                   // For any encoding other than UTF-8, the XML is parsed and rewritten under a
                   // new declaration naming that encoding, so the file header matches its bytes. A
                   // null payload reaches XDocument.Parse on this path and throws there.
                   if (encoding != Encoding.UTF8)
                       string.Format("<?xml version=\"1.0\" encoding=\"{2}\"?> {0} {1}", Environment.NewLine, XDocument.Parse(t.Result?.TcdBest3Aw3Xml), encoding.WebName)
                           .WriteToDisk(Path.Combine(exportPath, TcdBest3Aw3XmlFileName), encoding);
                   else
                       t.Result?.TcdBest3Aw3Xml?.WriteToDisk(Path.Combine(exportPath, TcdBest3Aw3XmlFileName), encoding);

                    // All four continuations write this field, so the value kept depends on which
                    // of them finishes last.
                    this.itemErpInformations = t.Result.ItemErpInformation;
                }),

                Task.Run(() =>
                {
                    return ExportTcdBestAsync<TcdBest3Aw3TxtResponse>(TcdBest3Aw3Txt, worktaskId, hideIncludedWorks);
                }).ContinueWith(t =>
                {
                    // The header is prepended only to the TcdBest3 text; Aw3 is written unchanged.
                    // A null payload skips its file.
                    t.Result?.TcdBest3Txt?.AppendLineToStart(string
                        .Format(TcdBest3TxtHeaderLine, Environment.UserName).CompleteLineWhiteWhitespace(299))
                        .WriteToDisk(Path.Combine(exportPath, TcdBest3TxtFileName), encoding);

                    t.Result?.Aw3Txt?.WriteToDisk(Path.Combine(exportPath, Aw3TxtFileName), encoding);

                    this.itemErpInformations = t.Result.ItemErpInformation;
                }),
                Task.Run(() =>
                {
                    return ExportTcdBestAsync<TcdBest4Aw4TxtResponse>(TcdBest4Aw4Txt, worktaskId, hideIncludedWorks);
                }).ContinueWith(t =>
                {
                    // Versions 4 and 5 share one header template, which differs from the version 3
                    // one.
                    t.Result?.TcdBest4Txt?.AppendLineToStart(string
                        .Format(TcdBest45TxtHeaderLine, Environment.UserName).CompleteLineWhiteWhitespace(299))
                        .WriteToDisk(Path.Combine(exportPath, TcdBest4TxtFileName), encoding);

                    t.Result?.Aw4Txt?.WriteToDisk(Path.Combine(exportPath, Aw4TxtFileName), encoding);

                    this.itemErpInformations = t.Result.ItemErpInformation;
                }),
                Task.Run(() =>
                {
                    return ExportTcdBestAsync<TcdBest5Aw5TxtResponse>(TcdBest5Aw5Txt, worktaskId, hideIncludedWorks);
                }).ContinueWith(t =>
                {
                    t.Result?.TcdBest5Txt?.AppendLineToStart(string
                        .Format(TcdBest45TxtHeaderLine, Environment.UserName).CompleteLineWhiteWhitespace(299))
                        .WriteToDisk(Path.Combine(exportPath, TcdBest5TxtFileName), encoding);

                    t.Result?.Aw5Txt?.WriteToDisk(Path.Combine(exportPath, Aw5TxtFileName), encoding);

                    this.itemErpInformations = t.Result.ItemErpInformation;
                }),
            };

            // WhenAll completes only when all four continuations are done, and surfaces any
            // failure after that.
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Posts the work task id and the hide flag as a dynamic object and returns the typed
        /// payload.
        /// </summary>
        private async Task<T> ExportTcdBestAsync<T>(string resourceUri, string worktaskId, bool hideIncludedWorks)
        {
            dynamic request = new ExpandoObject();
            request.WorkTaskId = worktaskId;
            request.HideIncludedWorks = hideIncludedWorks;

            ClientResponse<T> response = await dmsClient.PostAsync<T>(resourceUri, request);

            // A missing payload becomes an exception naming the resource, which the caller sees
            // when it reads t.Result.
            if (response.Data == null)
                throw new NullReferenceException("ExportTcdBestAsync could not retrive data for " + resourceUri);
            return response.Data;
        }

        [DebuggerStepThrough]
        private IAuthority GetAuthority(string user, string pass, string customerNo, int? traderId, string externalSessionId)
        {
            // Authority chosen from the cached catalogue id; the current language id goes in, so a
            // language set before login applies to it.
            var config = NextShellConfig.Factory.Create(useCached: true);

            // Catalogue 6 and 196 each have their own authority. Every other catalogue id falls
            // back to SolmevikAuth, which is the only one that takes the trader id.
            if (config.CatalogId == 6)
                return new CalteVexAuth(user, pass, customerNo);
            if (config.CatalogId == 196)
                return new AlrilixAuth(user, pass, customerNo, config.AuthId, Parameters.CurrentLanguageId, externalSessionId);
            else
                return new SolmevikAuth(user, pass, customerNo, config.AuthId, Parameters.CurrentLanguageId, traderId, externalSessionId);
        }

        private IWebProxy GetProxy()
        {
            // Built from the proxy in the general settings for the host address and read on each
            // call, so a client created later picks up changed settings.
            return settingsController.Settings.GetSettings<GeneralSettings>().Proxy.GetWebProxy().GetProxy(hostAddress);
        }

        public async Task CloseExportedOrder(string worktaskId)
        {
            // Without a basket client the order is not closed and the call completes without a
            // request.
            if (basketClient != null)
            {
                // Sends the ERP information kept by the last ExportBasketAsync; before any export
                // it is null.
                dynamic request = new ExpandoObject();
                request.WorkTaskId = worktaskId;
                request.ItemErpInformation = this.itemErpInformations;

                await basketClient.PostAsync("OrderItemsByWorkTask", request);
            }
        }
    }
}
