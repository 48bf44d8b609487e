using System.Net;

namespace MILATIA.Ftp
{
    /// <summary>
    /// Check WebException first: a null one means success, whatever FtpStatusCode says.
    /// </summary>
    public class FtpResponse
    {
        /// <summary>
        /// Gets or sets the FTP status code.
        /// </summary>
        /// <value>
        /// The FTP status code.
        /// </value>
        public FtpStatusCode FtpStatusCode { get; set; }

        /// <summary>
        /// Gets or sets the web exception.
        /// </summary>
        /// <value>
        /// The web exception.
        /// </value>
        public WebException WebException { get; set; }
    }
}
