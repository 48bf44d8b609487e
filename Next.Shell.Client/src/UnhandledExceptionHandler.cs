/*
 * Logs exceptions that reach the dispatcher unhandled to the default log service and reports
 * whether one was logged.
 */
using System;
using System.Windows.Threading;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Client
{
    internal class UnhandledExceptionHandler : IUnhandledExceptionHandler
    {
        public bool Handle(
            object sender, 
            DispatcherUnhandledExceptionEventArgs e)
        {
            // With no exception attached it returns false without logging; true is returned only
            // after logging.
            if (e.Exception == null)
            {
                return false;
            }

            e.Exception.Error(LogServiceProvider.Instance.Get(ELogService.DefaultLog));

            return true;
        }
    }
}
