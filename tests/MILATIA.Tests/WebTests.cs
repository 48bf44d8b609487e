/*
 * Tests MILATIAWebClient.Download against the small HttpListener server built by Serve. It covers
 * four cases: downloading into memory with progress, and replacing a file whose LocalHash differs
 * from the ETag. It also covers keeping a file whose LocalHash matches, and reporting a 404
 * through the result instead of throwing.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MILATIA.Web;
using TestSupport;
using Xunit;

namespace MILATIA.Tests
{
    public class WebTests
    {
        /// <summary>Serves body with an ETag at /file.bin on 127.0.0.1; any other path is 404.</summary>
        static HttpListener Serve(byte[] body, string etag, out string root)
        {
            // A free local port gives each run its own listener prefix.
            root = string.Format("http://127.0.0.1:{0}/", Shared.FreePort());
            var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, which ends this loop and the
                    // task.
                    try { context = listener.GetContext(); }
                    catch { return; }
                    var response = context.Response;
                    if (context.Request.Url.AbsolutePath != "/file.bin")
                        response.StatusCode = 404;
                    else
                    {
                        response.AddHeader("ETag", etag);
                        response.ContentLength64 = body.Length;
                        // Other methods, such as HEAD, get the ETag and length but no body.
                        if (context.Request.HttpMethod == "GET")
                            response.OutputStream.Write(body, 0, body.Length);
                    }
                    response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void DownloadsToMemoryAndFileAndKeepsAnUnchangedFile()
        {
            // 10000 bytes cycling through 0..255 via the byte cast, so any shifted or lost byte
            // shows as a mismatch.
            var body = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
            var file = Path.GetTempFileName();
            var listener = Serve(body, "\"v2\"", out var root);
            try
            {
                long done = 0, total = 0;
                var memory = MILATIAWebClient.Download(new HttpDownloadRequest
                {
                    Address = root + "file.bin",
                    DownloadProgressUpdatedDelegate = (d, t) => { done = d; total = t; }
                });
                Assert.Null(memory.WebException);
                Assert.Equal(body, memory.Data);
                Assert.Equal("\"v2\"", memory.HashCode);
                // The last progress report gives both done and total as the full 10000 bytes.
                Assert.Equal(body.Length, done);
                Assert.Equal(body.Length, total);

                // A longer stale file is replaced whole.
                File.WriteAllBytes(file, new byte[20000]);
                // "v1" differs from the served "v2", so the file is fetched and must shrink from
                // 20000 to 10000 bytes.
                var changed = MILATIAWebClient.Download(new HttpDownloadRequest { Address = root + "file.bin", DownloadFileName = file, LocalHash = "\"v1\"" });
                Assert.Equal("\"v2\"", changed.HashCode);
                Assert.Equal(body, File.ReadAllBytes(file));

                // The ETag equals LocalHash: nothing is downloaded and the local file stays as it is.
                File.WriteAllText(file, "local copy");
                var unchanged = MILATIAWebClient.Download(new HttpDownloadRequest { Address = root + "file.bin", DownloadFileName = file, LocalHash = "\"v2\"" });
                // A null HashCode shows that no download took place.
                Assert.Null(unchanged.HashCode);
                Assert.Equal("local copy", File.ReadAllText(file));

                // The status is read from the response carried by the returned WebException.
                Assert.Equal(HttpStatusCode.NotFound,
                    ((HttpWebResponse)MILATIAWebClient.Download(root + "missing", null, false, false).WebException.Response).StatusCode);
            }
            finally
            {
                // Closing the listener also stops the serving task.
                listener.Close();
                File.Delete(file);
            }
        }
    }
}
