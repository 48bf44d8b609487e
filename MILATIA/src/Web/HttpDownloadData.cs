/*
 * Result of one download: the body bytes, the server's ETag, and any caught WebException.
 */
using System.Net;

namespace MILATIA.Web
{
    public class HttpDownloadData
    {
        public byte[] Data { get; set; }
        public string HashCode { get; set; }
        public WebException WebException { get; set; }
    }
}
