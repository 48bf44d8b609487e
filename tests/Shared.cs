using System.IO;
using System.Net;
using System.Net.Sockets;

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
