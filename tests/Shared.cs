using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TestSupport
{
    /// <summary>
    /// Helpers of several test projects (tests/Directory.Build.props compiles this file into each).
    /// </summary>
    internal static class Shared
    {
        /// <summary>
        /// A free port of 127.0.0.1 for a test's server.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A proxy on 127.0.0.1 for the target, a plain socket: loopback targets bypass every
        /// WebProxy, and Mono's HttpListener refuses a request for another host unless it listens
        /// on all addresses. It answers 407 unless the request is a HEAD of the target through it
        /// with the user's Basic credentials.
        /// </summary>
        public static TcpListener Proxy(string target, string user, string password)
        {
            var expected = "Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    using (var client = proxy.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var proxied = reader.ReadLine().StartsWith("HEAD " + target);
                        var found = false;
                        for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        {
                            found |= line == expected;
                        }

                        var answer = proxied && found ? "200 OK\r\n" : "407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\n";
                        var bytes = Encoding.ASCII.GetBytes("HTTP/1.1 " + answer + "Content-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            });
            return proxy;
        }

        /// <summary>
        /// Copies the files of a folder (not its subfolders) into another, made if missing.
        /// </summary>
        public static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
        }
    }
}
