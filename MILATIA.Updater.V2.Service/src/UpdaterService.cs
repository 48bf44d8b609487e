using System;
using System.ServiceProcess;
using System.Threading.Tasks;

using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.Helper.Logging;
using MILATIA.Updater.V2.Service.Logic;

namespace MILATIA.Updater.V2.Service
{
    /// <summary>
    /// The updater's Windows service. When it starts it checks the server's URL, its own version and
    /// the updater client; the updater client sends it <see cref="RestartUpdaterCommand"/> to have the
    /// updater started again.
    /// </summary>
    public class UpdaterService : ServiceBase
    {
        /// <summary>
        /// The custom command of the updater client's RestartUpdaterService.
        /// </summary>
        public const int RestartUpdaterCommand = 129;

        private ServiceLogic serviceLogic;

        public UpdaterService()
        {
            // The name the updater client looks the service up by.
            this.ServiceName = "MILATIA.Updater.V2.Service.exe";
        }

        protected override void OnStart(string[] args)
        {
            this.serviceLogic = new ServiceLogic();

            // The checks wait for the server and the updater client, so the start returns at once;
            // each runs whatever the one before it did.
            Task.Run(() =>
            {
                Run(() => this.serviceLogic.CheckServiceURL(true));
                Run(this.serviceLogic.CheckServiceVersion);
                Run(() => this.serviceLogic.UpdateClient(false));
            });
        }

        protected override void OnCustomCommand(int command)
        {
            if (command == RestartUpdaterCommand)
            {
                Run(this.serviceLogic.RestartUpdater);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exc)
            {
                LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, exc);
            }
        }
    }
}
