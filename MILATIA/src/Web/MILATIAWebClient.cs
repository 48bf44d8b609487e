/*
 * Downloads a URL into memory or into a file, and skips the transfer when the server's ETag equals
 * a hash the caller already holds. The public Download overloads fold their arguments into an
 * HttpDownloadRequest. Download(request) picks a MemoryStream or FileStream, and the private
 * Download sends a HEAD request for ETag and Content-Length, then a GET whose body is copied in
 * 4096-byte chunks with progress callbacks. GetWebRequest applies the instance's proxy and
 * connection settings and takes User-Agent and Referer from the request first, then from the
 * static properties. A WebException is stored in the result; other exceptions reach the caller.
 */
using System;
using System.IO;
using System.Net;

namespace MILATIA.Web
{
    public class MILATIAWebClient : System.Net.WebClient
    {
        #region Fields

        private readonly bool expect100Continue;
        private readonly bool keepAlive;
        private readonly IWebProxy proxy;

        #endregion

        #region 'Instance of' Methods

        public MILATIAWebClient(IWebProxy proxy, bool keepAlive, bool expect100Continue)
        {
            this.expect100Continue = expect100Continue;
            this.keepAlive = keepAlive;

            // The proxy is kept in a field as well as on the base Proxy property, and
            // GetWebRequest copies the field onto every request it builds.
            Proxy = this.proxy = proxy;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Referer to be used for all HTTP requests that don't supply one.
        /// </summary>
        public static string Referer { get; set; }

        /// <summary>
        /// User agent to be used for all HTTP requests that don't supply one.
        /// </summary>
        public static string UserAgent { get; set; }

        public static HttpDownloadData Download(string address, IWebProxy proxy, bool keepAlive,
            bool expect100Continue)
        {
            // An empty localHash never equals a non-empty ETag, and an empty ETag always triggers
            // the GET, so these overloads always fetch the body.
            return Download(address, string.Empty, proxy, keepAlive, expect100Continue, string.Empty, string.Empty);
        }

        public static HttpDownloadData Download(string address, IWebProxy proxy, bool keepAlive,
            bool expect100Continue, string userAgent, string referer)
        {
            return Download(address, string.Empty, proxy, keepAlive, expect100Continue, userAgent, referer);
        }

        public static HttpDownloadData Download(string address, string localHash, IWebProxy proxy, bool keepAlive,
            bool expect100Continue)
        {
            return Download(address, localHash, proxy, keepAlive, expect100Continue, string.Empty, string.Empty);
        }

        public static HttpDownloadData Download(string address, string localHash, IWebProxy proxy, bool keepAlive,
            bool expect100Continue, string userAgent, string referer)
        {
            return Download(new HttpDownloadRequest { Address = address, LocalHash = localHash, Proxy = proxy, KeepAlive = keepAlive, Expect100Continue = expect100Continue, UserAgent = userAgent, Referer = referer });
        }

        /// <summary>
        /// Downloads a file from a url.
        /// </summary>
        public static HttpDownloadData Download(HttpDownloadRequest httpDownloadRequest)
        {
            if (httpDownloadRequest == null)
            {
                // A null request yields null rather than an exception.
                return null;
            }

            HttpDownloadData httpDownloadData;

            // Data is filled only in the memory case; a download written to a file leaves Data
            // null.
            if (string.IsNullOrWhiteSpace(httpDownloadRequest.DownloadFileName))
            {
                using (var stream = new MemoryStream())
                {
                    var data = Download(httpDownloadRequest, stream);
                    // When the ETag matched and no GET was sent, this is an empty array.
                    data.Data = stream.ToArray();

                    httpDownloadData = data;
                }
            }
            else
            {
                // OpenOrCreate does not truncate; the file is cut to zero only when a GET actually
                // runs, so a matching ETag leaves an existing file untouched. FileShare.Read lets
                // other readers open it during the write.
                using (var stream = new FileStream(httpDownloadRequest.DownloadFileName, FileMode.OpenOrCreate,
                    FileAccess.Write, FileShare.Read))
                {
                    httpDownloadData = Download(httpDownloadRequest, stream);
                }
            }

            return httpDownloadData;
        }

        private static HttpDownloadData Download(HttpDownloadRequest httpDownloadRequest, Stream contentStream)
        {
            var httpDownloadData = new HttpDownloadData();

            using (var milatiaWebClient = new MILATIAWebClient(httpDownloadRequest.Proxy, httpDownloadRequest.KeepAlive,
                httpDownloadRequest.Expect100Continue))
            {
                try
                {
                    string hashCode;
                    long contentLength;
                    // One client serves both the HEAD and the GET, so they share its proxy and
                    // connection settings.
                    GetHeaderDetails(milatiaWebClient, httpDownloadRequest.Address, httpDownloadRequest.UserAgent,
                        httpDownloadRequest.Referer, out hashCode, out contentLength);

                    // Example: LocalHash "abc" with server ETag "abc" skips the GET and returns a
                    // result whose HashCode is null. An ETag of "abd", or a failed HEAD, downloads
                    // the body. The comparison is ordinal and includes any quotes the server
                    // sends.
                    if (string.IsNullOrWhiteSpace(hashCode) || !hashCode.Equals(httpDownloadRequest.LocalHash))
                    {
                        using (var response = milatiaWebClient
                            .GetWebRequest(httpDownloadRequest.Address, "GET", httpDownloadRequest.UserAgent,
                                httpDownloadRequest.Referer).GetResponse())
                        using (var stream = response.GetResponseStream())
                        {
                            // Cuts off stale content in a reused file or stream before the new
                            // body is written.
                            contentStream.SetLength(0);
                            var buffer = new byte[4096];
                            int bytesRead;
                            var totalContentRead = 0;

                            var readCount = 0;
                            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                contentStream.Write(buffer, 0, bytesRead);

                                readCount++;
                                totalContentRead += bytesRead;

                                if (httpDownloadRequest.DownloadProgressUpdatedDelegate != null)
                                {
                                    // contentLength is 0 when the HEAD failed or gave no
                                    // Content-Length, so callbacks must not divide by it
                                    // unchecked.
                                    httpDownloadRequest.DownloadProgressUpdatedDelegate(totalContentRead, contentLength);
                                }

                                // Flushes on chunks 1, 1001, 2001 and so on, about every 4 MB of
                                // 4096-byte reads.
                                if (readCount%1000 == 1)
                                {
                                    contentStream.Flush();
                                }
                            }
                        }

                        // Set only after a complete GET, so a null HashCode together with a null
                        // WebException means the download was skipped.
                        httpDownloadData.HashCode = hashCode;
                    }
                }
                catch (WebException ex)
                {
                    // HashCode stays null here, and in the memory case Data still receives
                    // whatever bytes arrived before the failure.
                    httpDownloadData.WebException = ex;
                }
            }

            return httpDownloadData;
        }

        /// <summary>
        /// Any failure yields an empty ETag and a length of 0, which makes the caller fall through
        /// to a full GET instead of failing.
        /// </summary>
        private static void GetHeaderDetails(MILATIAWebClient milatiaWebClient, string address,
            string userAgent, string referer, out string hashCode, out long contentLength)
        {
            try
            {
                using (var response = milatiaWebClient.GetWebRequest(address, "HEAD", userAgent, referer)
                    .GetResponse())
                {
                    hashCode = response.Headers.Get("ETag");
                    // Convert.ToInt64 returns 0 for a missing header; a non-numeric value throws
                    // and is caught below.
                    contentLength = Convert.ToInt64(response.Headers.Get("Content-Length"));
                }
            }
            catch
            {
                hashCode = string.Empty;
                contentLength = 0;
            }
        }

        #endregion

        #region Private Methods

        private WebRequest GetWebRequest(string address, string method, string userAgent, string referer)
        {
            // Goes through the base WebClient request factory. The address must be an absolute
            // http or https URI: a relative one throws UriFormatException, and another scheme
            // fails the cast.
            var webRequest = (HttpWebRequest)GetWebRequest(new Uri(address));
            webRequest.Proxy = proxy;
            webRequest.KeepAlive = keepAlive;

            // This is set on the ServicePoint, which is shared by requests to the same host, not
            // just by this request.
            webRequest.ServicePoint.Expect100Continue = expect100Continue;
            webRequest.Method = method;

            // User-Agent precedence is the request value, then the static UserAgent, then none
            // set, which leaves the framework default; Referer below follows the same order.
            if (!string.IsNullOrWhiteSpace(userAgent))
            {
                webRequest.UserAgent = userAgent;
            }
            else if (!string.IsNullOrWhiteSpace(UserAgent))
            {
                webRequest.UserAgent = UserAgent;
            }

            if (!string.IsNullOrWhiteSpace(referer))
            {
                webRequest.Referer = referer;
            }
            else if (!string.IsNullOrWhiteSpace(Referer))
            {
                webRequest.Referer = Referer;
            }

            return webRequest;
        }

        #endregion
    }
}
