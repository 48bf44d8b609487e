using System.Net;

namespace MILATIA.Ftp
{
    /// <summary>
    /// Describes one FTP operation. Address, the optional Path and DestinationFileName are joined
    /// into the target URI. UserName and Password become new credentials on every request. Only
    /// Upload reads LocalFileName and the progress delegate, and the delegate receives the bytes
    /// sent so far and the total.
    /// </summary>
    public class FtpRequest
    {
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>
        /// The address.
        /// </value>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the name of the destination file.
        /// </summary>
        /// <value>
        /// The name of the destination file.
        /// </value>
        public string DestinationFileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable SSL].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable SSL]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableSsl { get; set; }

        /// <summary>
        /// Gets or sets the FTP progress updated delegate.
        /// </summary>
        /// <value>
        /// The FTP progress updated delegate.
        /// </value>
        public FtpProgressUpdatedDelegate FtpProgressUpdatedDelegate { get; set; }

        /// <summary>
        /// Gets or sets the name of the local file.
        /// </summary>
        /// <value>
        /// The name of the local file.
        /// </value>
        public string LocalFileName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>
        /// The proxy.
        /// </value>
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }
    }
}
