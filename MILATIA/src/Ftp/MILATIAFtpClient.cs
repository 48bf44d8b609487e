/*
 * Wraps FtpWebRequest calls that list, rename, create folders, upload and delete on an FTP server,
 * each driven by one FtpRequest. Every operation builds its target URI with GetCombinedFTPPath
 * from Address, optional Path and DestinationFileName, copies credentials, proxy and the SSL flag
 * from the request, and turns keep-alive off so the control connection is closed after each call.
 * Most methods return WebException failures inside FtpResponse.WebException rather than throwing,
 * with FtpStatusCode left at Undefined; DirectoryExists instead maps them to false, and exceptions
 * of other types propagate. TryCreateFolder depends on DirectoryExists, and the explicit interface
 * members forward to the static methods.
 */
using System.IO;
using System.Net;
using System.Threading;

namespace MILATIA.Ftp
{
    public class MILATIAFtpClient : IDVSEFtpClient
    {
        /// <summary>
        /// Checks if the destination folder exists.
        /// </summary>
        /// <returns>True if the folder exists. False if the folder does not exist.</returns>
        public static bool DirectoryExists ( FtpRequest ftpRequest )
        {
            // Sends a directory listing request to the combined path, so DestinationFileName is
            // the folder being checked. GetResponse throws WebException for error replies such as
            // 550, which the catch turns into false; the status check inside is a second guard.
            try
            {
                FtpWebRequest request = ( FtpWebRequest ) WebRequest.Create( GetCombinedFTPPath( ftpRequest ) );
                request.Method      = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential( ftpRequest.UserName, ftpRequest.Password );
                request.Proxy       = ftpRequest.Proxy;
                request.EnableSsl   = ftpRequest.EnableSsl;
                request.KeepAlive   = false;

                // Disposing the response releases the connection before the method returns.
                using ( var response = ( FtpWebResponse ) request.GetResponse() ) {
                    if (response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable) {
                        return false;
                    }
                }
            }
            catch ( WebException )
            {
                return false;
            }

            // Reached only when the listing succeeded with a status other than
            // ActionNotTakenFileUnavailable.
            return true;
        }

        /// <summary>
        /// Renames a document
        /// </summary>
        public static FtpResponse Rename ( FtpRequest ftpRequest, string newFileName )
        {
            FtpResponse ftpResponse = new FtpResponse();
            // Undefined stays in place when a WebException is caught, so callers tell failure
            // apart by a non-null WebException.
            ftpResponse.FtpStatusCode = FtpStatusCode.Undefined;

            try
            {
                FtpWebRequest ftpRequestLocal = ( FtpWebRequest ) WebRequest.Create( GetCombinedFTPPath( ftpRequest ) );
                ftpRequestLocal.Credentials = new NetworkCredential( ftpRequest.UserName, ftpRequest.Password );
                ftpRequestLocal.EnableSsl   = ftpRequest.EnableSsl;
                ftpRequestLocal.Method      = WebRequestMethods.Ftp.Rename;
                // The existing name comes from DestinationFileName through the combined path;
                // RenameTo carries only the new name.
                ftpRequestLocal.RenameTo    = newFileName;
                ftpRequestLocal.Proxy       = ftpRequest.Proxy;
                ftpRequestLocal.KeepAlive   = false;


                FtpWebResponse response = ( FtpWebResponse ) ftpRequestLocal.GetResponse();
                ftpResponse.FtpStatusCode = response.StatusCode;
            }
            catch ( WebException e )
            {
                ftpResponse.WebException = e;
            }

            return ftpResponse;
        }

        /// <summary>
        /// Tries to create a folder on the FTP server.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <exception cref="System.Exception">
        /// 创建出错
        /// </exception>
        /// <returns>The FTP response</returns>
        /// <remarks>Even if the folder already exists, we should not create a new FTP request. So we should silently return.</remarks>
        public static FtpResponse TryCreateFolder ( FtpRequest ftpRequest )
        {
            FtpResponse ftpResponse = new FtpResponse();
            ftpResponse.FtpStatusCode = FtpStatusCode.Undefined;

            // When the folder is already there, no make-directory request is sent and the result
            // is CommandOK with no exception, so repeated calls do not fail.
            if ( DirectoryExists( ftpRequest ) )
            {
                ftpResponse.FtpStatusCode = FtpStatusCode.CommandOK;
                ftpResponse.WebException  = null;
                return ftpResponse;
            }

            try
            {
                // DestinationFileName serves as the folder name here, since the combined path ends
                // with it.
                FtpWebRequest request = ( FtpWebRequest ) WebRequest.Create( GetCombinedFTPPath( ftpRequest ) );
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                request.Credentials = new NetworkCredential(ftpRequest.UserName, ftpRequest.Password);
                request.Proxy = ftpRequest.Proxy;
                request.EnableSsl = ftpRequest.EnableSsl;
                request.KeepAlive = false;

                using ( var response = (FtpWebResponse)request.GetResponse() )
                {
                    // On success this is the server's reply to the make-directory command, for
                    // example PathnameCreated.
                    ftpResponse.FtpStatusCode = response.StatusCode;
                }
            }
            catch ( WebException e )
            {
                ftpResponse.WebException  = e;
            }

            return ftpResponse;
        }

        /// <summary>
        /// Uploads the specified FTP request.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <exception cref="System.Exception">上传出错</exception>
        public static FtpResponse Upload ( FtpRequest ftpRequest, bool checkLocalFileSize = true,
                                           CancellationToken cancellationToken = default( CancellationToken ) )
        {
            FtpResponse response = new FtpResponse();
            response.FtpStatusCode = FtpStatusCode.Undefined;

            try
            {
                // FileInfo.Length throws FileNotFoundException for a missing file; that is not a
                // WebException, so it escapes this method.
                FileInfo fileInfo = new FileInfo( ftpRequest.LocalFileName );
                // With the check on, a zero-byte file is rejected before any connection is made
                // and FtpStatusCode stays Undefined. With it off, the send loop runs zero times
                // and an empty file is uploaded.
                if ( checkLocalFileSize && fileInfo.Length < 1L )
                {
                    response.WebException =
                        new WebException( "The local file name in the request was empty",
                                          WebExceptionStatus.SendFailure );
                    return response;
                }

                // Reports (0, total) before connecting, so a progress display can start at zero.
                if (ftpRequest.FtpProgressUpdatedDelegate != null) {
                    ftpRequest.FtpProgressUpdatedDelegate( 0L, fileInfo.Length );
                }


                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(GetCombinedFTPPath(ftpRequest));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(ftpRequest.UserName, ftpRequest.Password);
                request.ContentLength = fileInfo.Length;
                request.Proxy = ftpRequest.Proxy;
                request.EnableSsl = ftpRequest.EnableSsl;
                request.KeepAlive = false;

                FtpWebResponse theReponse;
                // FileShare.Read lets other readers open the file during the upload but blocks
                // writers.
                using ( Stream fileSteam = File.Open( ftpRequest.LocalFileName, FileMode.Open, FileAccess.Read, FileShare.Read ) )
                using ( Stream requestStream = request.GetRequestStream() ) {
                    long totalBytesSent = 0L;
                    while ( totalBytesSent < fileInfo.Length ) {
                        // Cancellation throws OperationCanceledException, which the WebException
                        // handler does not catch; the using blocks still dispose both streams.
                        cancellationToken.ThrowIfCancellationRequested();

                        long remainingBytes = fileInfo.Length - totalBytesSent;
                        // Sends at most 100000 bytes per pass. For a 250000-byte file the chunks
                        // are 100000, 100000 and 50000, with progress reported as 100000, 200000
                        // and 250000 of 250000.
                        long bytesToSend = remainingBytes < 100000 ? remainingBytes : 100000;
                        byte[] byteBuffer = new byte[bytesToSend];
                        // Read may return fewer bytes than asked, so the actual count replaces
                        // bytesToSend before writing. The int cast holds because a chunk never
                        // exceeds 100000.
                        bytesToSend = fileSteam.Read( byteBuffer, 0, ( int ) bytesToSend );
                        // A zero-byte read ends the loop early if the file became shorter than the
                        // length read earlier.
                        if ( bytesToSend == 0 ) {
                            break;
                        }
                        requestStream.Write( byteBuffer, 0, ( int ) bytesToSend );
                        totalBytesSent += bytesToSend;

                        if ( ftpRequest.FtpProgressUpdatedDelegate != null ) {
                            ftpRequest.FtpProgressUpdatedDelegate( totalBytesSent, fileInfo.Length );
                        }
                    }
                }
                // The response is requested only after the request stream is closed, which ends
                // the data transfer and yields the final status, such as ClosingData.
                theReponse             = ( FtpWebResponse ) request.GetResponse();
                response.FtpStatusCode = theReponse.StatusCode;
                theReponse.Close();
            }
            catch ( WebException e )
            {
				response.WebException  = e;
            }

            return response;
        }


        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <exception cref="System.Exception">
        /// 删除出错
        /// </exception>
        public FtpResponse DeleteFile(FtpRequest ftpRequest)
        {
            FtpResponse ftpResponse = new FtpResponse();
            // Like the static methods, failures surface through WebException while the status
            // stays Undefined.
            ftpResponse.FtpStatusCode = FtpStatusCode.Undefined;

            try
            {
                FtpWebRequest ftpRequestLocal = (FtpWebRequest) WebRequest.Create(GetCombinedFTPPath(ftpRequest));
                ftpRequestLocal.Credentials = new NetworkCredential(ftpRequest.UserName, ftpRequest.Password);
                ftpRequestLocal.EnableSsl = ftpRequest.EnableSsl;
                ftpRequestLocal.Method = WebRequestMethods.Ftp.DeleteFile;
                ftpRequestLocal.Proxy = ftpRequest.Proxy;
                ftpRequestLocal.KeepAlive = false;


                FtpWebResponse response = (FtpWebResponse) ftpRequestLocal.GetResponse();
                ftpResponse.FtpStatusCode = response.StatusCode;
            }
            catch ( WebException e )
            {
                ftpResponse.WebException = e;
            }

            return ftpResponse;
        }

        /// <summary>
        /// Checks if the destination folder exists.
        /// </summary>
        /// <returns>True if the folder exists. False if the folder does not exist.</returns>
        bool IDVSEFtpClient.DirectoryExists ( FtpRequest ftpRequest )
        {
            // Explicit interface members only forward to the static methods, so behaviour is the
            // same through either route.
            return DirectoryExists( ftpRequest );
        }

        /// <summary>
        /// Renames a document
        /// </summary>
        FtpResponse IDVSEFtpClient.Rename ( FtpRequest ftpRequest, string newFileName )
        {
            return Rename( ftpRequest, newFileName );
        }

        /// <summary>
        /// Tries to create a folder on the FTP server.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <exception cref="System.Exception">
        /// 创建出错
        /// </exception>
        /// <returns>The FTP response</returns>
        /// <remarks>Even if the folder already exists, we should not create a new FTP request. So we should silently return.</remarks>
        FtpResponse IDVSEFtpClient.TryCreateFolder(FtpRequest ftpRequest)
        {
            return TryCreateFolder(ftpRequest);
        }

        /// <summary>
        /// Uploads the specified FTP request.
        /// </summary>
        /// <param name="ftpRequest">The FTP request.</param>
        /// <exception cref="System.Exception">上传出错</exception>
        FtpResponse IDVSEFtpClient.Upload ( FtpRequest ftpRequest, bool checkLocalFileSize = true,
                                            CancellationToken cancellationToken = default( CancellationToken ) )
        {
            return Upload( ftpRequest, checkLocalFileSize, cancellationToken );
        }

        private static string GetCombinedFTPPath(FtpRequest ftpRequest)
        {
            string destinationCombinedPath = string.Format("{0}/{1}", ftpRequest.Address.Trim('/'),
                                                           ftpRequest.DestinationFileName.Trim('/'));


            if (string.IsNullOrWhiteSpace(ftpRequest.Path) == false)
            {
                destinationCombinedPath = string.Format("{0}/{1}/{2}", ftpRequest.Address.Trim('/'),
                                                        ftpRequest.Path.Trim('/'),
                                                        ftpRequest.DestinationFileName.Trim('/'));
            }


            return destinationCombinedPath;
        }
    }
}
