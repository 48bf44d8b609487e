using System;
using System.Net;

namespace MILATIA.Net
{
    /// <summary>
    /// Checks a web proxy by requesting a URL through it.
    /// </summary>
    public class MILATIAWebProxyValidator
    {
        private readonly string url;
        private readonly IWebProxy proxy;

        public MILATIAWebProxyValidator(string url, IWebProxy proxy)
        {
            this.url = url;
            this.proxy = proxy;
        }

        /// <summary>
        /// True when the request through the proxy gets an answer from the server, whatever its
        /// status, except the proxy's own demand for authentication (407). A URL that is not
        /// absolute or a failed connection give false.
        /// </summary>
        public bool Validate()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = proxy;
                request.Method = "HEAD";
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                using (response)
                {
                    return response != null && response.StatusCode != HttpStatusCode.ProxyAuthenticationRequired;
                }
            }
            catch (UriFormatException)
            {
                return false;
            }
        }
    }
}
