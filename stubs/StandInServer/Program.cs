// Stand-in for the servers the programs talk to (the update server; see README, "stubs/"): one
// HttpListener on 127.0.0.1. Start: StandInServer <port> <data folder> [updater URL to hand out]
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: StandInServer <port> <data folder> [updater URL to hand out]");
                return 1;
            }

            using (Server server = Start(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null))
            {
                Console.WriteLine("Listening on " + server.BaseUrl + " (Ctrl+C ends)");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }

            return 0;
        }

        /// <summary>
        /// Starts the server on http://127.0.0.1:port/ with all its routes. updaterUrl is the URL the
        /// update server hands out as its own (its base URL when null).
        /// </summary>
        public static Server Start(int port, string dataFolder, string updaterUrl = null)
        {
            Server server = new Server(port);
            server.Register(new UpdaterRoutes(dataFolder, updaterUrl ?? server.BaseUrl));
            server.Register(new CatalogRoutes(dataFolder));
            server.Start();
            return server;
        }
    }
}
