using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Constants;
using System;
using System.ComponentModel;
using MILATIA.Updater.V2.Common.Helper.Logging;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace MILATIA.Updater.V2.Client.Logic.Controller
{
    /// <summary>
    /// Finds, closes and reports on the running processes named by an update package.
    /// </summary>
    public class ClientLogicController
    {
        private UpdaterClientLogic updaterLogic;

        public ClientLogicController(UpdaterClientLogic updaterLogic)
        {
            this.updaterLogic = updaterLogic;
        }

        /// <summary>
        /// Gets a list of application informations which shall be closed by update package.
        /// </summary>
        /// <param name="shutdownApplicationsPaths">List of application paths on local machine.</param>
        /// <returns>List of application informations used for shutting down.</returns>
        public async Task<Dictionary<string, ShutdownApplicationInformation>> GetShutdownApplicationInformations(List<string> shutdownApplicationsPaths)
        {
            var shutdownApplications = new Dictionary<string, ShutdownApplicationInformation>();

            await Task.Run(() =>
            {
                try
                {
                    var processes = Process.GetProcesses();

                    foreach (Process process in processes)
                    {
                        try
                        {
                            // Reading MainModule throws Win32Exception for processes this user may
                            // not inspect; such processes are skipped one by one instead of ending
                            // the scan.
                            var processPath = process.MainModule.FileName;
                            //is process has been included in list of shutdown applications.
                            if (shutdownApplicationsPaths.Contains(processPath))
                            {
                                //if shutdown application information not exits, create an information element.
                                if (!shutdownApplications.ContainsKey(processPath))
                                {
                                    var shutdownInformation = new ShutdownApplicationInformation()
                                    {
                                        ApplicationPath = processPath,
                                        Name = process.ProcessName,
                                        ProcessIds = new List<int>()
                                    };

                                    // Keyed by full path, so every running instance of one
                                    // executable ends up in a single entry that holds all of its
                                    // process IDs.
                                    shutdownApplications.Add(processPath, shutdownInformation);
                                }
                                //add id of shut down process to list.
                                shutdownApplications[processPath].ProcessIds.Add(process.Id);
                            }
                        }
                        //the exception shall be thrown if process belongs to system or internal application which
                        //can not be closed without admin permissions. This processes can be igored.
                        catch (Win32Exception ex)
                        {
                            LoggingManager.LogMessageLocal(LogMessageType.Debug, EParameter.ClientApplicationID, ex);
                        }
                        catch (Exception ex)
                        {
                            LoggingManager.LogMessageLocal(LogMessageType.Error, EParameter.ClientApplicationID, ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingManager.LogMessageLocal(LogMessageType.Error, EParameter.ClientApplicationID, ex);
                    // Only a failure to list the processes at all reaches here; it is logged and
                    // rethrown to the awaiting caller.
                    throw;
                }

                return;
            });

            return shutdownApplications;
        }

        /// <summary>
        /// Shut down applications based on list of application informations.
        /// </summary>
        /// <returns>Information of processes which has not been able to close.</returns>
        public ClosedProcessInformation ShutdownApplications(List<ShutdownApplicationInformation> shutdownApplications)
        {
            // The capacity comes from the number of applications, not processes; a null list gives
            // 0 and an empty result.
            var result = new ClosedProcessInformation(shutdownApplications?.Count ?? 0);

            if (shutdownApplications == null)
            {
                return result;
            }

            foreach (var shutdownApplication in shutdownApplications)
            {
                foreach (int processId in shutdownApplication.ProcessIds)
                {
                    // GetProcessById throws ArgumentException if the process has already exited
                    // since the IDs were collected; such a process needs no closing.
                    Process process;
                    try
                    {
                        process = Process.GetProcessById(processId);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }

                    // An ID may have been reused by another program since it was recorded, so both
                    // name and full path must still match before anything is closed.
                    if (process.ProcessName.Equals(shutdownApplication.Name) &&
                        process.MainModule.FileName.Equals(shutdownApplication.ApplicationPath))
                    {
                        process.CloseMainWindow();

                        // The main window gets up to 5000 ms to close itself before the process is
                        // killed.
                        if (!process.WaitForExit(5000))
                        {
                            try
                            {
                                process.Kill();
                                // Waits with no timeout, so the caller blocks until the killed
                                // process has actually exited.
                                process.WaitForExit();
                            }
                            catch (Win32Exception ex)
                            {
                                // Only a failed Kill adds a name here, so an application with
                                // several failing processes appears once per process.
                                result.FailedToCloseProcesses.Add(shutdownApplication.Name);
                                LoggingManager.LogMessageLocal(LogMessageType.Error, EParameter.ClientApplicationID, ex);
                            }
                        }
                    }
                }
            }

            return result;
        }

        #region Install Routine

        /// <summary>
        /// Iterate over all local assemblies and load assemblies with an export type of the requested type.
        /// </summary>
        private void LoadInstallRoutines()
        {
            //load all export types form local .dll files in local folder.
            var catalog = new DirectoryCatalog(".");
            // Every library in the working directory is loaded, so which exports are found depends
            // on the folder the program was started from.
            var container = new CompositionContainer(catalog);


            //fill imports of current object with export tpyes.
            container.ComposeParts(this);
        }
        #endregion
    }
}
