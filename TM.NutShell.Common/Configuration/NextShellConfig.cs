using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using TM.NutShell.Common.Extensions;

namespace TM.NutShell.Common.Configuration
{
    /// <summary>
    /// The catalogue configuration of a single-catalogue shell: the file named by the CatalogConfigName
    /// setting in the program's Configuration folder, with a [Client] section and the [LiveSystems]
    /// and [DevSystems] URLs.
    /// </summary>
    public sealed class NextShellConfig
    {
        private NextShellConfig(IDictionary<string, IDictionary<string, string>> sections, bool isServer)
        {
            var client = sections.TryGetValue("Client", out var entries) ? entries : new Dictionary<string, string>();
            string Get(string key) => client.TryGetValue(key, out var value) ? value : null;

            CatalogId = int.TryParse(Get("catalogId"), out var catalogId) ? catalogId : 0;
            AuthId = Get("authId");
            SystemName = Get("systemName");
            SystemDisplayName = Get("systemDisplayName") ?? SystemName;
            IsRedesign = bool.TryParse(Get("isRedesign"), out var isRedesign) && isRedesign;
            NextShellProjectId = Get("nextShellProjectId");
            UpdaterId = Get("updaterId");

            // The server's systems are the live ones; otherwise the development systems follow them.
            var urls = sections.TryGetValue("LiveSystems", out var live) ? live.ToList() : new List<KeyValuePair<string, string>>();
            if (!isServer && sections.TryGetValue("DevSystems", out var dev))
            {
                urls.AddRange(dev);
            }

            Urls = urls.GroupBy(url => url.Key).ToDictionary(group => group.Key, group => group.First().Value);
        }

        public int CatalogId { get; }

        public string AuthId { get; }

        public string SystemName { get; }

        public string SystemDisplayName { get; }

        public bool IsRedesign { get; }

        public string NextShellProjectId { get; }

        public string UpdaterId { get; }

        public IDictionary<string, string> Urls { get; }

        public static class Factory
        {
            private static NextShellConfig cached;

            /// <summary>
            /// Reads the configuration file; with useCached the one read before is returned, if any.
            /// With isServer the URLs are the live systems only. Null when there is no such file (the
            /// shell's catalogues then have their own configurations).
            /// </summary>
            public static NextShellConfig Create(bool useCached = false, bool isServer = false)
            {
                var config = cached;
                if (useCached && config != null)
                {
                    return config;
                }

                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration",
                    ConfigurationManager.AppSettings["CatalogConfigName"] ?? string.Empty);
                if (!File.Exists(file))
                {
                    return null;
                }

                return cached = new NextShellConfig(StringExtensions.ReadConfiguration(file, true), isServer);
            }
        }
    }
}
