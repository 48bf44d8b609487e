using System.Threading;

namespace MILATIA.Ftp
    {
    /// <summary>
    /// Provides FTP functionality via .Net framework
    /// </summary>
    public interface IDVSEFtpClient
        {
        #region Methods

        /// <summary>
        /// Deletes a file on the ftp server.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <returns>Returns an ftp response object.</returns>
        FtpResponse DeleteFile(FtpRequest ftpRequest);

        /// <summary>
        /// Checks if a directory exists
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <returns>Returns true if directory exists</returns>
        bool DirectoryExists(FtpRequest ftpRequest);

        /// <summary>
        /// Renames a file on the ftp server.
        /// </summary>
        /// <param name="ftpRequest">The FTP upload request.</param>
        /// <param name="newFileName">The new file name.</param>
        /// <returns>Returns an ftp response object.</returns>
        FtpResponse Rename(FtpRequest ftpRequest, string newFileName);

        /// <summary>
        /// Try to create folder on FTP server.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <returns>Returns an ftp response object.</returns>
        FtpResponse TryCreateFolder(FtpRequest ftpRequest);

        /// <summary>
        /// Uploads a file to the ftp server.
        /// </summary>
        /// <param name="ftpRequest">The FTP upload object.</param>
        /// <param name="checkLocalFileSize">By default the system will check if we are trying to upload a file thats zero length. This parameter will skip that check.
        /// This might be useful when we try to send a 0 length file used to signal another client that a process has completed.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Returns an ftp response object.</returns>
        FtpResponse Upload(FtpRequest ftpRequest, bool checkLocalFileSize = true, CancellationToken cancellationToken = default);

        #endregion
        }
    }
