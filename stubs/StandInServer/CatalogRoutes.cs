// Stand-in for the catalogue server (see README, "stubs/"): the Next catalogue API (shell
// configuration, login tokens, voucher import, TcdBest export, order close, logging), its portal
// page and the Elastic log index, computed from the data of CatalogData. The redesign catalogue's
// pages and SOAP basket service are CatalogRedesign.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public sealed class CatalogRoutes : IRoutes
    {
        private const string Authority = "/data/TM.Next.Authority/api/shell/login/v1/";
        private const string Dms = "/data/TM.Next.Dms/api/portal/service/v1/Gsi/";
        private const string Basket = "/data/TM.Next.Basket/external/basket/";
        private const string Logging = "/data/TM.Next.Logging/log/";
        private const string ElasticIndex = "/log/next-shell-";

        private readonly CatalogData data;
        private readonly CatalogRedesign redesign;
        private readonly object logLock = new object();

        /// <param name="dataFolder">Folder whose catalog/ subfolder holds catalog.json and the
        /// catalogues' config files; the logs go to catalog/logs/.</param>
        public CatalogRoutes(string dataFolder)
        {
            data = new CatalogData(Path.Combine(dataFolder, "catalog"));
            redesign = new CatalogRedesign(data);
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string method = context.Request.HttpMethod;

            if (redesign.Handle(context))
            {
                return true;
            }

            if (method == "GET" && path == "/")
            {
                Portal(context);
                return true;
            }

            // The shell tests its connection to the host with a HEAD request on the root.
            if (method == "HEAD" && path == "/")
            {
                Server.Reply(context, 200, "text/plain", new byte[0]);
                return true;
            }

            if (method != "POST")
            {
                return false;
            }

            if (path.IndexOf(ElasticIndex, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                AppendLog(path.Substring(path.LastIndexOf('/') + 1), Server.ReadBody(context));
                Server.ReplyJson(context, 200, new JObject());
            }
            else if (path.StartsWith(Authority, StringComparison.OrdinalIgnoreCase))
            {
                Login(context, path.Substring(Authority.Length));
            }
            else if (path.StartsWith(Dms, StringComparison.OrdinalIgnoreCase))
            {
                Gsi(context, path.Substring(Dms.Length));
            }
            else if (path.Equals(Basket + "OrderItemsByWorkTask", StringComparison.OrdinalIgnoreCase))
            {
                OrderItems(context);
            }
            else if (path.Equals(Logging + "shell", StringComparison.OrdinalIgnoreCase))
            {
                JObject user = Authorized(context);
                if (user != null)
                {
                    AppendLog("shell", CatalogData.Text(user, "Username") + " " + Server.ReadBody(context));
                    Server.ReplyJson(context, 200, new JObject());
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetShellConfig: the catalogues with the ids (all, in their order, for no ids), each with
        /// the bytes of its config file; no catalogues (null) when the server knows none of the ids.
        /// GetAuthToken and GetWMAuthToken (partners' login, the only one of a partner user): a token
        /// for the user with the password (and the customer number and trader id, where the user
        /// has one), 401 otherwise.
        /// </summary>
        private void Login(HttpListenerContext context, string function)
        {
            JObject request = Server.ReadJson(context);
            if (function.Equals("GetShellConfig", StringComparison.OrdinalIgnoreCase))
            {
                string[] ids = ((CatalogData.Get(request, "Ids") as JArray) ?? new JArray()).Select(id => ((string)id).ToLowerInvariant()).ToArray();
                JObject[] catalogs = data.Catalogs
                    .Where(catalog => ids.Length == 0 || ids.Contains(CatalogData.Text(catalog, "Id")?.ToLowerInvariant()))
                    .OrderBy(catalog => (int?)CatalogData.Get(catalog, "Order") ?? 0).ToArray();
                Server.ReplyJson(context, 200, new JObject { ["CatalogInfos"] = catalogs.Length == 0 ? null : new JArray(catalogs.Select(CatalogInfo)) });
                return;
            }

            bool isPartner = function.Equals("GetWMAuthToken", StringComparison.OrdinalIgnoreCase);
            if (!isPartner && !function.Equals("GetAuthToken", StringComparison.OrdinalIgnoreCase))
            {
                Server.ReplyJson(context, 404, new JObject { ["Message"] = "unknown function " + function });
                return;
            }

            JObject user = data.FindUser(CatalogData.Text(request, "Username"), CatalogData.Text(request, "Password"));
            string customerNo = CatalogData.Text(user, "CustomerNo");
            string traderId = CatalogData.Text(user, "TraderId");
            if (user == null
                || ((bool?)CatalogData.Get(user, "Partner") ?? false) != isPartner
                || (customerNo != null && customerNo != CatalogData.Text(request, "CustomerNo"))
                || (!isPartner && traderId != null && traderId != CatalogData.Text(request, "TraderId")))
            {
                Server.ReplyJson(context, 401, new JObject { ["Message"] = "wrong user, password, customer number or trader id" });
                return;
            }

            Server.ReplyJson(context, 200, new JObject
            {
                ["Token"] = data.IssueToken(user),
                ["Schema"] = "Bearer",
                ["Expiration"] = DateTime.UtcNow.AddHours(8).ToString("o"),
                ["NextVersion"] = CatalogData.Get(user, "NextVersion"),
                ["CustomerNo"] = customerNo
            });
        }

        /// <summary>
        /// ImportVoucher and tcdbest/ImportTcdBest3Aw3Xml store the voucher under its work task and
        /// answer the portal address that shows it; tcdbest/Create... answer the order files of the
        /// basket of the user who imported the work task's voucher (404 for an unknown work task).
        /// </summary>
        private void Gsi(HttpListenerContext context, string function)
        {
            JObject user = Authorized(context);
            if (user == null)
            {
                return;
            }

            JObject request = Server.ReadJson(context);
            string workTaskId = CatalogData.Text(request, "WorkTaskId");
            if (function.Equals("ImportVoucher", StringComparison.OrdinalIgnoreCase)
                || function.Equals("tcdbest/ImportTcdBest3Aw3Xml", StringComparison.OrdinalIgnoreCase))
            {
                data.StoreVoucher(workTaskId, user, request, context.Request.Headers["Accept-Language"]);
                string token = context.Request.Headers["Authorization"].Split(' ').Last();
                Server.ReplyJson(context, 200, new JObject { ["PortalUrl"] = Root(context) + "?token=" + token + "&workTaskId=" + Uri.EscapeDataString(workTaskId ?? string.Empty) });
                return;
            }

            CatalogData.Voucher voucher = data.FindVoucher(workTaskId);
            if (voucher == null || voucher.User != user)
            {
                Server.ReplyJson(context, 404, new JObject { ["Message"] = "no voucher of work task " + workTaskId });
                return;
            }

            JObject basket = CatalogData.Basket(user);
            bool hide = (bool?)CatalogData.Get(request, "HideIncludedWorks") ?? false;
            var reply = new JObject { ["ItemErpInformation"] = CatalogExport.ErpInformation(basket) };
            switch (function.ToLowerInvariant())
            {
                case "tcdbest/createtcdbest3aw3xml":
                    reply["TcdBest3Aw3Xml"] = CatalogExport.Xml(basket, hide);
                    break;
                case "tcdbest/createtcdbest3aw3txt":
                case "tcdbest/createtcdbest4aw4txt":
                case "tcdbest/createtcdbest5aw5txt":
                    string version = function.Substring("tcdbest/CreateTcdBest".Length, 1);
                    reply["TcdBest" + version + "Txt"] = CatalogExport.PartsText(basket);
                    reply["Aw" + version + "Txt"] = CatalogExport.WorksText(basket, hide);
                    break;
                default:
                    Server.ReplyJson(context, 404, new JObject { ["Message"] = "unknown function " + function });
                    return;
            }

            Server.ReplyJson(context, 200, reply);
        }

        /// <summary>
        /// The parts with the ids of the ERP information are ordered: they leave the basket of the
        /// user who imported the work task.
        /// </summary>
        private void OrderItems(HttpListenerContext context)
        {
            JObject user = Authorized(context);
            if (user == null)
            {
                return;
            }

            JObject request = Server.ReadJson(context);
            CatalogData.Voucher voucher = data.FindVoucher(CatalogData.Text(request, "WorkTaskId"));
            if (voucher == null || voucher.User != user)
            {
                Server.ReplyJson(context, 404, new JObject { ["Message"] = "unknown work task" });
                return;
            }

            var ordered = new HashSet<string>(((CatalogData.Get(request, "ItemErpInformation") as JArray) ?? new JArray())
                .Select(item => CatalogData.Text(item, "Id")?.ToLowerInvariant()));
            JObject basket = CatalogData.Basket(user);
            lock (basket)
            {
                var parts = (JArray)CatalogData.Get(basket, "Parts");
                foreach (JToken part in parts.Where(part => ordered.Contains(CatalogData.Text(part, "Id")?.ToLowerInvariant())).ToArray())
                {
                    part.Remove();
                }
            }

            Server.ReplyJson(context, 200, new JObject());
        }

        /// <summary>
        /// The portal: for a token this server issued, the user and the voucher of the work task
        /// the address names (none without one); 401 for another token.
        /// </summary>
        private void Portal(HttpListenerContext context)
        {
            JObject user = data.UserOfToken(context.Request.QueryString["token"]);
            if (user == null)
            {
                Server.ReplyJson(context, 401, new JObject { ["Message"] = "not logged in" });
                return;
            }

            CatalogData.Voucher voucher = data.FindVoucher(context.Request.QueryString["workTaskId"]);
            Server.ReplyJson(context, 200, new JObject
            {
                ["User"] = CatalogData.Get(user, "Username"),
                ["Language"] = context.Request.QueryString["lang"],
                ["Voucher"] = voucher?.User == user ? voucher.Content : null,
                ["VoucherLanguage"] = voucher?.User == user ? voucher.Language : null
            });
        }

        /// <summary>
        /// The user of the request's bearer token; null after answering 401 when the token is not
        /// one this server issued.
        /// </summary>
        private JObject Authorized(HttpListenerContext context)
        {
            string[] authorization = (context.Request.Headers["Authorization"] ?? string.Empty).Split(' ');
            JObject user = authorization.Length == 2 && authorization[0] == "Bearer" ? data.UserOfToken(authorization[1]) : null;
            if (user == null)
            {
                Server.ReadBody(context);
                Server.ReplyJson(context, 401, new JObject { ["Message"] = "not authorized" });
            }

            return user;
        }

        private JObject CatalogInfo(JObject catalog)
        {
            string configFile = CatalogData.Text(catalog, "ConfigFile");
            var info = new JObject();
            foreach (string name in new[] { "Id", "Order", "IsUniversal", "WholesalerName", "CatalogName", "SystemDisplayName" })
            {
                info[name] = CatalogData.Get(catalog, name);
            }

            info["Config"] = configFile == null ? null : Convert.ToBase64String(File.ReadAllBytes(Path.Combine(data.Folder, configFile)));
            return info;
        }

        /// <summary>
        /// Appends a line to catalog/logs/&lt;name&gt;.log.
        /// </summary>
        private void AppendLog(string name, string line)
        {
            string folder = Path.Combine(data.Folder, "logs");
            lock (logLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, name + ".log"), line + Environment.NewLine);
            }
        }

        private static string Root(HttpListenerContext context)
        {
            return context.Request.Url.GetLeftPart(UriPartial.Authority) + "/";
        }
    }
}
