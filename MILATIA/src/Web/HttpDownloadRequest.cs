using System.Net;

namespace MILATIA.Web
{
    /// <summary>
    /// Plain settings holder; no value is validated here.
    /// </summary>
    public class HttpDownloadRequest
    {
        /// <summary>
        /// Web address to download the file.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Name of the file to save the downloaded file to.  Leave null / empty if the file should not be written to disk.
        /// </summary>
        public string DownloadFileName { get; set; }

        /// <summary>
        /// Call back used for every chunk of data that has been downloaded.
        /// </summary>
        public DownloadProgressUpdatedDelegate DownloadProgressUpdatedDelegate { get; set; }

        /// <summary>
        /// Defaults to false unless set.
        /// </summary>
        public bool Expect100Continue { get; set; }
        /// <summary>
        /// Defaults to false unless set.
        /// </summary>
        public bool KeepAlive { get; set; }
        public string LocalHash { get; set; }
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Referer to be sent to the web server.  Will fall back to <see cref="MILATIAWebClient.Referer"/> if not set.  Will not send Referer if nothing was used.
        /// </summary>
        public string Referer { get; set; }

        /// <summary>
        /// User agent to be sent to web server.  Will fall back to <see cref="MILATIAWebClient.UserAgent"/> if not set.  Will use default framework one if nothing was used.
        /// </summary>
        public string UserAgent { get; set; }
    }
}
