// Stand-in for the catalogue server (see README, "stubs/"): the users, catalogues and baskets of
// <data folder>/catalog/catalog.json, and what the server keeps while it runs: the tokens it
// issued, the vouchers it imported (by work task) and the sessions of the redesign pages.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public sealed class CatalogData
    {
        private readonly ConcurrentDictionary<string, JObject> tokens = new ConcurrentDictionary<string, JObject>();
        private readonly ConcurrentDictionary<string, JObject> sessions = new ConcurrentDictionary<string, JObject>();
        private readonly ConcurrentDictionary<string, Voucher> vouchers = new ConcurrentDictionary<string, Voucher>(StringComparer.OrdinalIgnoreCase);

        /// <param name="folder">The catalog folder: catalog.json, the catalogues' config files, logs/.</param>
        public CatalogData(string folder)
        {
            Folder = folder;
            string file = Path.Combine(folder, "catalog.json");
            JObject data = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            Users = (Get(data, "Users") as JArray ?? new JArray()).OfType<JObject>().ToArray();
            Catalogs = (Get(data, "Catalogs") as JArray ?? new JArray()).OfType<JObject>().ToArray();
        }

        public string Folder { get; }

        public JObject[] Users { get; }

        public JObject[] Catalogs { get; }

        /// <summary>
        /// The value of the property, whatever the casing of its name; null when there is none.
        /// </summary>
        public static JToken Get(JToken item, string name)
        {
            return (item as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        public static string Text(JToken item, string name)
        {
            return (string)Get(item, name);
        }

        /// <summary>
        /// The user with the name and password (names without regard to case); null when none.
        /// </summary>
        public JObject FindUser(string name, string password)
        {
            return Users.FirstOrDefault(user => string.Equals(Text(user, "Username"), name, StringComparison.OrdinalIgnoreCase)
                && Text(user, "Password") == password);
        }

        public string IssueToken(JObject user)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = user;
            return token;
        }

        /// <summary>
        /// The user of a token this server issued; null for any other.
        /// </summary>
        public JObject UserOfToken(string token)
        {
            return token != null && tokens.TryGetValue(token, out JObject user) ? user : null;
        }

        public string OpenSession(JObject user)
        {
            string sid = Guid.NewGuid().ToString("N");
            sessions[sid] = user;
            return sid;
        }

        public JObject UserOfSession(string sid)
        {
            return sid != null && sessions.TryGetValue(sid, out JObject user) ? user : null;
        }

        public void StoreVoucher(string workTaskId, JObject user, JObject voucher, string language)
        {
            vouchers[workTaskId] = new Voucher { User = user, Content = voucher, Language = language };
        }

        /// <summary>
        /// The voucher imported for the work task; null when there is none.
        /// </summary>
        public Voucher FindVoucher(string workTaskId)
        {
            return workTaskId != null && vouchers.TryGetValue(workTaskId, out Voucher voucher) ? voucher : null;
        }

        /// <summary>
        /// The user's basket: "Parts" and "Works" (made empty when the data file has none). Lock
        /// it while reading or changing it.
        /// </summary>
        public static JObject Basket(JObject user)
        {
            lock (user)
            {
                JObject basket = Get(user, "Basket") as JObject;
                if (basket == null)
                {
                    user["Basket"] = basket = new JObject();
                }

                foreach (string list in new[] { "Parts", "Works" })
                {
                    if (!(Get(basket, list) is JArray))
                    {
                        basket[list] = new JArray();
                    }
                }

                return basket;
            }
        }

        public sealed class Voucher
        {
            public JObject User { get; set; }

            public JObject Content { get; set; }

            /// <summary>
            /// The language the import asked for (Accept-Language).
            /// </summary>
            public string Language { get; set; }
        }
    }
}
