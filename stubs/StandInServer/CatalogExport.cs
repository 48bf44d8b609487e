// Stand-in for the catalogue server (see README, "stubs/"): a basket as order files, in the
// stand-in's own plain layout. The parts file has a line "P;<article number>;<quantity>;<description>"
// per part; the works file a line "W;<work number>;<time>;<description>" per work, each followed by
// its included works "I;<work number>;<description>" unless they are hidden. The XML holds the same.
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public static class CatalogExport
    {
        public static string PartsText(JObject basket)
        {
            var text = new StringBuilder();
            foreach (JToken part in Parts(basket))
            {
                text.Append("P;").Append(CatalogData.Text(part, "ArticleNo")).Append(';')
                    .Append(Number(part, "Quantity")).Append(';')
                    .Append(CatalogData.Text(part, "Description")).Append("\r\n");
            }

            return text.ToString();
        }

        public static string WorksText(JObject basket, bool hideIncludedWorks)
        {
            var text = new StringBuilder();
            foreach (JToken work in Works(basket))
            {
                text.Append("W;").Append(CatalogData.Text(work, "WorkNo")).Append(';')
                    .Append(Number(work, "Time")).Append(';')
                    .Append(CatalogData.Text(work, "Description")).Append("\r\n");
                foreach (JToken included in hideIncludedWorks ? new JToken[0] : IncludedWorks(work))
                {
                    text.Append("I;").Append(CatalogData.Text(included, "WorkNo")).Append(';')
                        .Append(CatalogData.Text(included, "Description")).Append("\r\n");
                }
            }

            return text.ToString();
        }

        public static string Xml(JObject basket, bool hideIncludedWorks)
        {
            var document = new XElement("TcdBest3Aw3",
                Parts(basket).Select(part => new XElement("Part",
                    new XAttribute("ArticleNo", CatalogData.Text(part, "ArticleNo") ?? string.Empty),
                    new XAttribute("Quantity", Number(part, "Quantity")),
                    new XAttribute("Description", CatalogData.Text(part, "Description") ?? string.Empty))),
                Works(basket).Select(work => new XElement("Work",
                    new XAttribute("WorkNo", CatalogData.Text(work, "WorkNo") ?? string.Empty),
                    new XAttribute("Time", Number(work, "Time")),
                    new XAttribute("Description", CatalogData.Text(work, "Description") ?? string.Empty),
                    (hideIncludedWorks ? new JToken[0] : IncludedWorks(work)).Select(included => new XElement("IncludedWork",
                        new XAttribute("WorkNo", CatalogData.Text(included, "WorkNo") ?? string.Empty),
                        new XAttribute("Description", CatalogData.Text(included, "Description") ?? string.Empty))))));
            return document.ToString();
        }

        /// <summary>
        /// The ERP information of the parts: their ids and unit prices (price code 1).
        /// </summary>
        public static JArray ErpInformation(JObject basket)
        {
            return new JArray(Parts(basket).Select(part => new JObject
            {
                ["Id"] = CatalogData.Get(part, "Id"),
                ["UnitPrices"] = new JObject { ["1"] = CatalogData.Get(part, "Price") }
            }));
        }

        /// <summary>
        /// The file of a redesign export format (tcdbest3/4/5, aw3/4/5); null for another.
        /// </summary>
        public static string Format(JObject basket, string format)
        {
            switch ((format ?? string.Empty).ToLowerInvariant())
            {
                case "tcdbest3":
                case "tcdbest4":
                case "tcdbest5":
                    return PartsText(basket);
                case "aw3":
                case "aw4":
                case "aw5":
                    return WorksText(basket, false);
                default:
                    return null;
            }
        }

        public static JToken[] Parts(JObject basket)
        {
            lock (basket)
            {
                return ((JArray)CatalogData.Get(basket, "Parts")).ToArray();
            }
        }

        public static JToken[] Works(JObject basket)
        {
            lock (basket)
            {
                return ((JArray)CatalogData.Get(basket, "Works")).ToArray();
            }
        }

        public static JToken[] IncludedWorks(JToken work)
        {
            return (CatalogData.Get(work, "IncludedWorks") as JArray)?.ToArray() ?? new JToken[0];
        }

        private static string Number(JToken item, string name)
        {
            return ((decimal?)CatalogData.Get(item, name) ?? 0).ToString(CultureInfo.InvariantCulture);
        }
    }
}
