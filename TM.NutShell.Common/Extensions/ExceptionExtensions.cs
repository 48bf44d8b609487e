using System;
using System.Diagnostics;

namespace TM.NutShell.Common.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Writes the exception to the Windows application event log; where there is no event log,
        /// to the trace listeners.
        /// </summary>
        public static void EventLogError(this Exception exception, string source = "Application")
        {
            try
            {
                EventLog.WriteEntry(source, exception.ToString(), EventLogEntryType.Error);
            }
            catch (Exception)
            {
                Trace.TraceError(exception.ToString());
            }
        }
    }
}
