using System.Diagnostics;

namespace MILATIA.Updater.V2.Common.Helper.Logging
{
    /// <summary>
    /// Type of a log entry. LoggingManager casts it to TraceEventType, so each value is the
    /// TraceEventType it is written as; only warnings go to the separate warnings file.
    /// </summary>
    public enum LogMessageType
    {
        System_Failure = TraceEventType.Critical,
        System_Error = TraceEventType.Error,
        Error = TraceEventType.Error,
        Warning = TraceEventType.Warning,
        Debug = TraceEventType.Verbose
    }
}
