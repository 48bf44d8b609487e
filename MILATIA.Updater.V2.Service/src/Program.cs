using System;
using System.ServiceProcess;

using MILATIA.Updater.V2.Service.Logic;

namespace MILATIA.Updater.V2.Service
{
    public static class Program
    {
        /// <summary>
        /// "/runconsole 1" updates the updater client in the console, as the updater client starts it
        /// when the server has a newer one; otherwise the service runs.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length > 1 && args[0].Equals("/runconsole", StringComparison.OrdinalIgnoreCase) && args[1] == "1")
            {
                Console.WriteLine("Updater client update: {0}", new ServiceLogic().UpdateClient(false));
                return;
            }

            ServiceBase.Run(new UpdaterService());
        }
    }
}
