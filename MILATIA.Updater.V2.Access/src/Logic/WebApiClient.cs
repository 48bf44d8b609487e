/*
 * Posts JSON bodies to routes relative to a fixed base address and reads the JSON replies into a
 * requested type. The constructor builds one HttpClient with the proxy, Expect-100 and timeout
 * settings. When the base URL changes, the controller replaces the whole client rather than
 * changing it in place.
 */
using MILATIA.Net;
using MILATIA.Updater.V2.Access.Exceptions;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MILATIA.Updater.V2.Access.Logic
{
    internal class WebApiClient
    {
        private readonly bool expect100Continue;
        private bool infiniteTimeout;
        private HttpClient httpClient;
        private MILATIAWebProxy proxy;

        public WebApiClient(string baseURL, bool expect100Continue, bool infiniteTimeout = false, MILATIAWebProxy proxy = null)
        {
            this.expect100Continue = expect100Continue;
            this.infiniteTimeout = infiniteTimeout;
            this.proxy = proxy;

            InitializeHttpClient(baseURL, expect100Continue, infiniteTimeout, proxy);
        }

        public async Task<T> ExecuteWebMethod<T>(string methodName, object input,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The token is checked only here and is not passed to PostAsync.
            cancellationToken.ThrowIfCancellationRequested();

            var serializedData = JsonConvert.SerializeObject(input);
            var jsonContent = new StringContent(serializedData, Encoding.UTF8, "application/json");

            HttpResponseMessage response = await httpClient.PostAsync(methodName, jsonContent);

            // A non-success status throws unless cancellation was requested in the meantime.
            if (!cancellationToken.IsCancellationRequested && !response.IsSuccessStatusCode)
                throw new Exception($"The call to {methodName} failed with code {response.StatusCode}.");

            // Callers read the result with ?., so a null result falls back to their own defaults.
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Initializes the underlying HttpClient
        /// </summary>
        /// <param name="baseURL">The base URL for the client</param>
        /// <param name="expect100Continue">Whether to use the "Expect 100 continue" setting in the request header.</param>
        private void InitializeHttpClient(string baseURL, bool expect100Continue, bool infiniteTimeout,
            MILATIAWebProxy proxy)
        {
            HttpClientHandler clientHandler = new HttpClientHandler();
            // The proxy is chosen once for the base URL, and all routes share it.
            if (proxy?.UseProxy == true)
            {
                clientHandler.Proxy = proxy.GetProxy(baseURL);
                clientHandler.UseProxy = true;
            }

            httpClient = new HttpClient(clientHandler);
            httpClient.DefaultRequestHeaders.ExpectContinue = expect100Continue;
            
            // Otherwise the default HttpClient timeout applies.
            if (infiniteTimeout)
            {
                httpClient.Timeout = Timeout.InfiniteTimeSpan;
            }

            httpClient.BaseAddress = new Uri(baseURL);
        }
    }

}
