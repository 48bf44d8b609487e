// Stand-in for the redesign catalogue's server (see README, "stubs/"): its pages loginh.aspx,
// start.aspx and ootrans.aspx and its SOAP basket service BasketServices.asmx, at any path, working
// on the users and baskets of CatalogData.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public sealed class CatalogRedesign
    {
        private static readonly XNamespace Basket = "MILATIA.Web.Services.V31";

        private readonly CatalogData data;

        public CatalogRedesign(CatalogData data)
        {
            this.data = data;
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            IDictionary<string, string> query = Query(context.Request.Url.Query);
            string Arg(string name) => query.TryGetValue(name, out string value) ? value : null;

            if (context.Request.HttpMethod == "POST" && path.EndsWith("/BasketServices.asmx", StringComparison.OrdinalIgnoreCase))
            {
                BasketService(context);
            }
            else if (context.Request.HttpMethod != "GET")
            {
                return false;
            }
            else if (path.EndsWith("/loginh.aspx", StringComparison.OrdinalIgnoreCase))
            {
                // SID: catalogue and language, three digits each; the search (REF, REF2, VIN,
                // KTYPNR) goes on to the start page with the session ("10=<session>").
                JObject user = data.FindUser(Arg("user"), Arg("PW"));
                string sid = Arg("SID") ?? string.Empty;
                if (user == null || sid.Length != 6 || !sid.All(char.IsDigit))
                {
                    Page(context, 401, "Login failed");
                    return true;
                }

                string search = string.Concat(new[] { "REF", "REF2", "VIN", "KTYPNR" }.Where(query.ContainsKey)
                    .Select(name => "&" + name + "=" + Uri.EscapeDataString(query[name])));
                context.Response.Redirect(context.Request.Url.GetLeftPart(UriPartial.Authority) + path.Substring(0, path.Length - "loginh.aspx".Length) + "start.aspx?10=" + data.OpenSession(user)
                    + "&KAT=" + sid.Substring(0, 3) + "&SPR=" + sid.Substring(3) + search);
                Server.Reply(context, 302, "text/html", new byte[0]);
            }
            else if (path.EndsWith("/start.aspx", StringComparison.OrdinalIgnoreCase))
            {
                JObject user = data.UserOfSession(Arg("10"));
                Page(context, user == null ? 401 : 200, user == null ? "No session" : "Catalogue " + Arg("KAT") + " of " + CatalogData.Text(user, "Username"));
            }
            else if (path.EndsWith("/ootrans.aspx", StringComparison.OrdinalIgnoreCase))
            {
                // KD/PW: the user; FMT: the export format of the basket.
                JObject user = data.FindUser(Arg("KD"), Arg("PW"));
                string file = user == null ? null : CatalogExport.Format(CatalogData.Basket(user), Arg("FMT"));
                Server.Reply(context, user == null ? 401 : file == null ? 400 : 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(file ?? "refused"));
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The SOAP basket service: the basket of the session in the ManagedSoapHeader's _SID
        /// (GetPartsBasketExtended_V2, GetRepairTimesBasket_V2) and emptying it (DeletePartsBasket,
        /// DeleteRepairTimesBasket). An unknown session gets ErrorCode 1 and no items.
        /// </summary>
        private void BasketService(HttpListenerContext context)
        {
            XElement envelope = Server.ReadSoap(context);
            // The operation is taken from the first element of the SOAP body, and the SOAPAction
            // header is not read. An ASMX service, by default, chooses the method by that header
            // instead.
            XElement operation = envelope.Element(Server.Soap + "Body").Elements().First();
            string sid = (string)envelope.Element(Server.Soap + "Header")?.Element(Basket + "ManagedSoapHeader")?.Element(Basket + "_SID");
            JObject user = data.UserOfSession(sid);
            string name = operation.Name.LocalName;

            var result = new XElement(Basket + (name + "Result"),
                new XElement(Basket + "ErrorCode", user == null ? 1 : 0),
                new XElement(Basket + "ErrorId", 0));
            JObject basket = user == null ? null : CatalogData.Basket(user);
            switch (name)
            {
                case "GetPartsBasketExtended_V2":
                    result.Add(new XElement(Basket + "Items", basket == null ? null : CatalogExport.Parts(basket).Select(Article)));
                    break;
                case "GetRepairTimesBasket_V2":
                    result.Add(new XElement(Basket + "Items", basket == null ? null : CatalogExport.Works(basket).Select(RepairTime)));
                    break;
                case "DeletePartsBasket":
                case "DeleteRepairTimesBasket":
                    if (basket != null)
                    {
                        lock (basket)
                        {
                            basket[name == "DeletePartsBasket" ? "Parts" : "Works"] = new JArray();
                        }
                    }

                    result.Add(new XElement(Basket + "Item", basket != null));
                    break;
                // An unknown operation gets a plain-text 500 here, whereas an ASMX service answers
                // a SOAP fault envelope.
                default:
                    Server.Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes("unknown operation " + name));
                    return;
            }

            Server.ReplySoap(context, new XElement(Basket + (name + "Response"), result));
        }

        private static XElement Article(JToken part)
        {
            return new XElement(Basket + "OutBasketArticleExtended_V2",
                Field("EINSPNR", CatalogData.Text(part, "SupplierId")),
                Field("EARTNR", CatalogData.Text(part, "ArticleNo")),
                Field("GENARTNR", CatalogData.Text(part, "GenericArticleNo")),
                Field("MENGE", CatalogData.Text(part, "Quantity")),
                Field("GENBEZ", CatalogData.Text(part, "GenericName") ?? string.Empty),
                Field("EINSPCODE", CatalogData.Text(part, "SupplierCode") ?? string.Empty),
                Field("ARTBEZ", CatalogData.Text(part, "Description") ?? string.Empty),
                Field("KARTNR", CatalogData.Text(part, "ArticleNo")),
                new XElement(Basket + "AvailState", Field("Availstate", CatalogData.Text(part, "Availability") ?? "0")),
                new XElement(Basket + "Prices", new XElement(Basket + "Price",
                    Field("Value", CatalogData.Text(part, "Price")), Field("Pricecode", "1"))),
                Vehicle(part));
        }

        private static XElement RepairTime(JToken work)
        {
            return new XElement(Basket + "OutBasketRepairTimesMainWorkExtended",
                Field("MODE", "1"),
                Field("AWNR", CatalogData.Text(work, "WorkNo")),
                Field("AWWERT", ((int)(((decimal?)CatalogData.Get(work, "Time") ?? 0) * 100)).ToString()),
                Field("AWBEZ", CatalogData.Text(work, "Description")),
                new XElement(Basket + "INCLUDEDWORK", CatalogExport.IncludedWorks(work).Select(included =>
                    new XElement(Basket + "OutBasketRepairTimesIncludedWorkExtended",
                        Field("AWNR", CatalogData.Text(included, "WorkNo")),
                        Field("AWBEZ", CatalogData.Text(included, "Description"))))),
                Vehicle(work));
        }

        private static XElement Vehicle(JToken item)
        {
            string typeId = CatalogData.Text(item, "VehicleTypeId");
            return typeId == null ? null : new XElement(Basket + "VehicleInformation", new XElement(Basket + "OutVehicleInformation",
                Field("TypeId", typeId), Field("Description", CatalogData.Text(item, "VehicleDescription"))));
        }

        private static XElement Field(string name, string value)
        {
            return value == null ? null : new XElement(Basket + name, value);
        }

        private static void Page(HttpListenerContext context, int statusCode, string text)
        {
            Server.Reply(context, statusCode, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body>" + WebUtility.HtmlEncode(text) + "</body></html>"));
        }

        /// <summary>
        /// The arguments of a query, names without regard to case.
        /// </summary>
        private static IDictionary<string, string> Query(string query)
        {
            var arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = Uri.UnescapeDataString((equals < 0 ? pair : pair.Substring(0, equals)).Replace('+', ' '));
                arguments[name] = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
            }

            return arguments;
        }
    }
}
