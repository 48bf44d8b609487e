/*
 * Writes diagnostic text to per-plugin daily log files under the user's roaming application data
 * folder. GetPluginLogDirectoryPath and GetLogFilePath decide where an entry goes.
 * GetFormattedLogMessage and the recursive GetFormattedExceptionDetails turn an exception chain
 * into text. Each Log method opens a fresh TraceSource with a file listener, writes four events
 * and closes it again; the only shared state it touches is Trace.AutoFlush and the correlation
 * manager's logical operation stack.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace MILATIA.Updater.V2.Common.Helper.Logging
{
    public class LoggingManager
    {
        /// <summary>
        /// Get whole exception stack - check all InnerExceptions
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="innerlevelCount"></param>
        /// <returns></returns>
        public static string GetFormattedExceptionDetails(Exception exception, int innerlevelCount)
        {
            string exceptionMessage = string.Empty;

            if (innerlevelCount == 0)
            {
                exceptionMessage = Environment.NewLine;
            }
            else
            {
                exceptionMessage += "-------------------------------------------------- " + Environment.NewLine;
            }

            exceptionMessage += string.Format("Exception-InnerLevel: {0}{1}", innerlevelCount, Environment.NewLine);

            exceptionMessage += GetFormattedExceptionData(exception);

            if(exception.InnerException != null)
            {
                exceptionMessage += GetFormattedExceptionDetails(exception.InnerException, innerlevelCount += 1);
            }
            return exceptionMessage;
        }

        /// <summary>
        /// Get log file name
        /// </summary>
        /// <param name="pluginID"></param>
        /// <param name="logType"></param>
        /// <returns></returns>
        public static string GetLogFilePath(string pluginID, LogMessageType logType)
        {
            string typeString = string.Empty;
            if (logType == LogMessageType.Warning)
            {
                typeString = "warnings-";
            }

            string filepath = GetPluginLogDirectoryPath(pluginID);
            return Path.Combine(filepath, (typeString + DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture)) + ".log");
        }

        /// <summary>
        /// Resolves to the roaming application data folder, then fixed subfolders ending in
        /// Updater, the plugin id and Log, and creates the directory when missing so callers can
        /// open files in it at once.
        /// </summary>
        public static string GetPluginLogDirectoryPath(string pluginID)
        {
            string strBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MILATIA GmbH", "Updater");
            string strPluginPath = Path.Combine(strBasePath, pluginID, "Log");

            if (!Directory.Exists(strPluginPath))
            {
                Directory.CreateDirectory(strPluginPath);
            }
            return strPluginPath;
        }

        /// <summary>
        /// Log command line arguments to plugin log
        /// </summary>
        /// <param name="commandLineArgs"></param>
        /// <param name="pluginID"></param>
        public static void LogCommandLineArgumens(string[] commandLineArgs, string pluginID)
        {
            // With arguments -a and b, the message is commandLineArgs: -a | b, and a null array
            // makes string.Join throw.
            var message = "commandLineArgs: " + string.Join(" | ", commandLineArgs);

            // Passing Error sends the entry to the daily file without the warnings prefix, and the
            // events below are written at Error level with id 2.
            var file = GetLogFilePath(pluginID, LogMessageType.Error);
            var listener = new TextWriterTraceListener(file);
            var mySource = new TraceSource("MILATIA Updater 2.0");
            mySource.Switch.Level = SourceLevels.All;
            mySource.Listeners.Add(listener);
            // AutoFlush is a process-wide Trace setting; TraceSource honours it, so each event
            // reaches the file as it is written.
            Trace.AutoFlush = true;
            var now = DateTime.Now;

            // Start and Stop are paired so the logical operation stack returns to its earlier
            // state, and all four events share one timestamp.
            Trace.CorrelationManager.StartLogicalOperation("MILATIA Updater 2.0 trace operation");
            mySource.TraceEvent(TraceEventType.Error, 2, string.Format("{0:yyyy-MM-dd HH:mm:ss} - ******************** BEGIN TRACE ********************", now));
            mySource.TraceEvent(TraceEventType.Error, 2, string.Format("{0:yyyy-MM-dd HH:mm:ss} - {1}", now, message));
            mySource.TraceEvent(TraceEventType.Error, 2, string.Format("{0:yyyy-MM-dd HH:mm:ss} - ********************* END TRACE *********************", now));
            mySource.TraceEvent(TraceEventType.Error, 2, string.Format("{0:yyyy-MM-dd HH:mm:ss}", now));
            Trace.CorrelationManager.StopLogicalOperation();
            // Closing the source closes its listener, which releases the log file so the next call
            // can open it again.
            mySource.Close();
        }

        /// <summary>
        /// Log message to plugin log
        /// </summary>
        /// <param name="logMessageType"></param>
        /// <param name="pluginID"></param>
        /// <param name="ex"></param>
        public static void LogMessageLocal(LogMessageType logMessageType, string pluginID, Exception ex)
        {
            // The message is ex.Message followed by the full formatted chain, so ex must not be
            // null.
            string message = GetFormattedLogMessage(ex.Message, ex);
            var file = GetLogFilePath(pluginID, logMessageType);
            var listener = new TextWriterTraceListener(file);
            var mySource = new TraceSource("MILATIA Updater 2.0");
            mySource.Switch.Level = SourceLevels.All;
            mySource.Listeners.Add(listener);
            Trace.AutoFlush = true;
            var now = DateTime.Now;

            Trace.CorrelationManager.StartLogicalOperation("MILATIA Updater 2.0 trace operation");
            // The numeric value of logMessageType is used both as the TraceEventType and as the
            // event id.
            mySource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, string.Format("{0:yyyy-MM-dd HH:mm:ss} - ******************** BEGIN TRACE ********************", now));
            mySource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, string.Format("{0:yyyy-MM-dd HH:mm:ss} - {1}", now, message));
            mySource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, string.Format("{0:yyyy-MM-dd HH:mm:ss} - ********************* END TRACE *********************", now));
            mySource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, string.Format("{0:yyyy-MM-dd HH:mm:ss}", now));
            Trace.CorrelationManager.StopLogicalOperation();
            mySource.Close();
        }

        /// <summary>
        /// Format exception data
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private static string GetFormattedExceptionData(Exception exception)
        {
            // Each part is added only when present; an exception that was never thrown has no
            // stack trace or target site, so those lines are left out.
            var returnMessage = string.Empty;
            if (!string.IsNullOrWhiteSpace(exception.Message))
            {
                returnMessage += "Exception-Message: " + exception.Message + Environment.NewLine;
            }

            if (!string.IsNullOrWhiteSpace(exception.Source))
            {
                returnMessage += "Exception-Source: " + exception.Source + Environment.NewLine;
            }

            if (exception.TargetSite != null)
            {
                returnMessage += string.Format("Exception-TargetSite: {0}{1}", exception.TargetSite, Environment.NewLine);
            }

            if (!string.IsNullOrWhiteSpace(exception.StackTrace))
            {
                returnMessage += "Exception-StackTrace:" + Environment.NewLine + exception.StackTrace + Environment.NewLine;
            }
            return returnMessage;
        }

        /// <summary>
        /// Format log message
        /// </summary>
        /// <param name="logMessage"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        private static string GetFormattedLogMessage(string logMessage, Exception exception)
        {
            string returnMessage = logMessage;

            // A null exception leaves the message unchanged and keeps null away from
            // GetFormattedExceptionDetails.
            if (exception != null)
            {
                returnMessage += GetFormattedExceptionDetails(exception, 0);
            }
            return returnMessage;
        }
    }
}
