/*
 * Runs MILATIAFtpClient against a live server that the constructor starts and Dispose kills,
 * removing the served folder and the local temp file. Request builds every FtpRequest with the
 * same credentials and local file, so a test writes the bytes to upload into local first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MILATIA.Ftp;
using TestSupport;
using Xunit;

namespace MILATIA.Tests
{
    /// <summary>Each test runs against its own pyftpdlib server on 127.0.0.1, serving a temp folder.</summary>
    public class FtpTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// GetTempFileName creates the file empty, which the empty-upload test relies on.
        /// </summary>
        readonly string local = Path.GetTempFileName();
        readonly string address;
        readonly Process server;

        public FtpTests()
        {
            Directory.CreateDirectory(root);
            var port = Shared.FreePort();
            address = string.Format("ftp://127.0.0.1:{0}", port);
            // -w grants write access, which creating folders, uploading, renaming and deleting
            // need.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -u user -P secret -d \"{1}\"", port, root))
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Both redirected pipes are read asynchronously so that unread output cannot fill a
            // buffer and stall the server.
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
            // Polls the port every 100 ms up to 100 times, about ten seconds; if the server never
            // listens, the loop just ends and the test fails on its first request.
            for (var i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            server.Kill();
            server.Dispose();
            Directory.Delete(root, true);
            File.Delete(local);
        }

        FtpRequest Request(string path, string name, FtpProgressUpdatedDelegate progress = null) => new FtpRequest
        {
            Address = address, Path = path, DestinationFileName = name, UserName = "user", Password = "secret",
            LocalFileName = local, FtpProgressUpdatedDelegate = progress
        };

        [Fact]
        public void CreatesAFolderUploadsRenamesAndDeletes()
        {
            Assert.False(MILATIAFtpClient.DirectoryExists(Request("", "updates")));
            var created = MILATIAFtpClient.TryCreateFolder(Request("", "updates"));
            Assert.Null(created.WebException);
            Assert.Equal(FtpStatusCode.PathnameCreated, created.FtpStatusCode);
            Assert.True(MILATIAFtpClient.DirectoryExists(Request("", "updates")));
            // Creating a folder that already exists reports CommandOK instead of PathnameCreated.
            Assert.Equal(FtpStatusCode.CommandOK, MILATIAFtpClient.TryCreateFolder(Request("", "updates")).FtpStatusCode);

            var data = Enumerable.Range(0, 250000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(local, data);
            var progress = new List<long>();
            var uploaded = MILATIAFtpClient.Upload(Request("updates", "a.bin", (sent, size) => progress.Add(sent)));
            Assert.Null(uploaded.WebException);
            // Progress is reported once at 0 and then after each 100000 bytes, with the last
            // report at the full 250000 although that chunk is only 50000.
            Assert.Equal(new long[] { 0, 100000, 200000, 250000 }, progress);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "updates", "a.bin")));

            Assert.Null(MILATIAFtpClient.Rename(Request("updates", "a.bin"), "b.bin").WebException);
            Assert.True(File.Exists(Path.Combine(root, "updates", "b.bin")));
            Assert.Null(new MILATIAFtpClient().DeleteFile(Request("updates", "b.bin")).WebException);
            Assert.False(File.Exists(Path.Combine(root, "updates", "b.bin")));
            // Deleting a file that is gone comes back as a WebException in the result, not a
            // thrown one.
            Assert.NotNull(new MILATIAFtpClient().DeleteFile(Request("updates", "b.bin")).WebException);
        }

        [Fact]
        public void UploadStopsOnCancellationAndRefusesAnEmptyFile()
        {
            // local is still empty here, and Upload reports SendFailure instead of sending
            // nothing.
            Assert.Equal(WebExceptionStatus.SendFailure, MILATIAFtpClient.Upload(Request("", "empty.bin")).WebException.Status);

            File.WriteAllBytes(local, new byte[250000]);
            var cancel = new CancellationTokenSource();
            // The callback cancels as soon as some bytes were sent, so Upload throws
            // OperationCanceledException rather than returning a result.
            Assert.Throws<OperationCanceledException>(() => MILATIAFtpClient.Upload(
                Request("", "a.bin", (sent, size) => { if (sent > 0) cancel.Cancel(); }), true, cancel.Token));
        }

        [Fact]
        public void UploadSendsOnlyTheBytesThatWereRead()
        {
            File.WriteAllBytes(local, Enumerable.Repeat((byte)7, 150000).ToArray());
            // The file shrinks after its size was taken, before it is read.
            var uploaded = MILATIAFtpClient.Upload(Request("", "a.bin", (sent, size) =>
            {
                if (sent == 0)
                    using (var file = File.OpenWrite(local)) file.SetLength(1000);
            }));
            Assert.Null(uploaded.WebException);
            // Only the 1000 bytes left after truncation reach the server, not the 150000 the size
            // first gave.
            Assert.Equal(Enumerable.Repeat((byte)7, 1000), File.ReadAllBytes(Path.Combine(root, "a.bin")));
        }
    }
}
