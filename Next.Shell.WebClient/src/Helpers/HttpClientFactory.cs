using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace Next.Shell.WebClient.Helpers
{
    /// <summary>
    /// One HttpClient per address, shared by the clients of that address until one removes it.
    /// </summary>
    internal static class HttpClientFactory
    {
        private static readonly ConcurrentDictionary<Uri, HttpClient> Clients = new ConcurrentDictionary<Uri, HttpClient>();

        /// <summary>
        /// The client of the address, made on first use: relative routes resolve against the
        /// address, requests go through the proxy (the system's when there is none) and, with
        /// isInfiniteTimeoutEnabled, wait without a time limit.
        /// </summary>
        public static HttpClient Get(Uri address, IWebProxy proxy, bool isInfiniteTimeoutEnabled)
        {
            return Clients.GetOrAdd(address, key =>
            {
                var handler = new HttpClientHandler();
                if (proxy != null)
                {
                    handler.Proxy = proxy;
                }

                var client = new HttpClient(handler) { BaseAddress = key };
                if (isInfiniteTimeoutEnabled)
                {
                    client.Timeout = Timeout.InfiniteTimeSpan;
                }

                return client;
            });
        }

        /// <summary>
        /// Forgets the client of the address; the next Get makes a new one.
        /// </summary>
        public static bool TryRemove(Uri address)
        {
            return Clients.TryRemove(address, out _);
        }
    }
}
