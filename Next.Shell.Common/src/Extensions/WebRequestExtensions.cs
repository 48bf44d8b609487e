/*
 * Checks that a URL answers an HTTP HEAD request with status 200, optionally through the
 * configured proxy.
 */
using Next.Shell.Common.Settings.Data;
using System.Net;
using System.Net.Http;

namespace Next.Shell.Common.Extensions
{
    public static class WebRequestExtensions
    {
        public static void TestConnection(this WebRequest webClient, ProxySettings proxySettings)
        {
            // The cast throws InvalidCastException for any WebRequest that is not an
            // HttpWebRequest.
            var httpClient = (HttpWebRequest)webClient;
            httpClient.Method = HttpMethod.Head.ToString();

            if (proxySettings.UseProxy)
            {
                httpClient.Proxy = proxySettings.GetWebProxy().GetProxy(httpClient.Address.ToString());
            }

            // GetResponse throws WebException for error statuses. Other statuses other than 200,
            // such as 204, reach the explicit check below.
            var response = (HttpWebResponse)httpClient.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new HttpRequestException($"Response from {webClient.RequestUri} status code was {response.StatusCode}");
            }
        }
    }
}
