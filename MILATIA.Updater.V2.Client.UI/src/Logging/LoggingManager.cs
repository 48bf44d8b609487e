namespace MILATIA.Updater.V2.Client.UI.Logging
{
    /* .NET */
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Provides helper methods which are used for logging events.
    /// </summary>
    public class LoggingManager
    {
        #region Public

        /// <summary>
        /// Returns the log file path for the current day.
        /// </summary>
        /// <param name="pluginID">The plugin ID.</param>
        /// <returns>The log file path.</returns>
        public static string GetLogFilePath(string pluginID)
        {
            string logFilePath = GetPluginLogDirectoryPath(pluginID);
            // The invariant "yyyyMMdd" format gives one file per local calendar day whose name
            // sorts by date, e.g. 20240305.log.
            logFilePath = Path.Combine(logFilePath, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log");
            return logFilePath;
        }

        /// <summary>
        /// Gets the plugin log directory path and creates it if it does not exist.
        /// </summary>
        /// <param name="pluginID">The plugin ID.</param>
        /// <returns>The full plugin log directory path.</returns>
        public static string GetPluginLogDirectoryPath(string pluginID)
        {
            string pluginLogDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MILATIA GmbH", "Updater");
            pluginLogDirectoryPath = Path.Combine(pluginLogDirectoryPath, pluginID, "Log");
            // The directory is created on every lookup, so GetLogFilePath always returns a path
            // whose folder exists before the listener opens it.
            if (!Directory.Exists(pluginLogDirectoryPath))
            {
                Directory.CreateDirectory(pluginLogDirectoryPath);
            }

            return pluginLogDirectoryPath;
        }

        /// <summary>
        /// Logs a message on the local machine.
        /// </summary>
        /// <param name="logMessageType">The log message type.</param>
        /// <param name="pluginID">The ID of the plugin.</param>
        /// <param name="ex">The exception message.</param>
        public static void LogMessageLocal(LogMessageType logMessageType, string pluginID, Exception ex)
        {
            String message = FormatLogMessage(ex);

            string logFilePath = GetLogFilePath(pluginID);
            // The listener opens the dated file when it first writes and appends to it, so every
            // call on the same day adds to one file; Close below releases it.
            var textWriterTraceListener = new TextWriterTraceListener(logFilePath);
            var traceSource = new TraceSource("MILATIA Updater 2.0");
            traceSource.Switch.Level = SourceLevels.All;
            traceSource.Listeners.Add(textWriterTraceListener);

            // With AutoFlush set, each TraceEvent reaches disk at once, so an entry is not lost if
            // the process ends before Close.
            Trace.AutoFlush = true;
            // One timestamp is taken before writing so the begin, message, end and trailing lines
            // of an entry all carry the same time.
            DateTime now = DateTime.Now;

            // Start tracing.
            Trace.CorrelationManager.StartLogicalOperation("MILATIA Updater 2.0 trace operation");
            // The cast and the event id both take the numeric value of logMessageType, so its
            // values must match TraceEventType members; with the level set to All no type is
            // filtered out.
            traceSource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, $"{now:yyyy-MM-dd HH:mm:ss} - ******************** BEGIN TRACE ********************");
            traceSource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, $"{now:yyyy-MM-dd HH:mm:ss} - {message}");
            traceSource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, $"{now:yyyy-MM-dd HH:mm:ss} - ********************* END TRACE *********************");
            traceSource.TraceEvent((TraceEventType)logMessageType, (int)logMessageType, $"{now:yyyy-MM-dd HH:mm:ss}");

            // End tracing.
            Trace.CorrelationManager.StopLogicalOperation();
            traceSource.Close();
        }

        #endregion

        #region Private
        /// <summary>
        /// Formats the log message.
        /// </summary>
        /// <param name="exception">The message exception.</param>
        /// <returns>The formatted log message.</returns>
        private static string FormatLogMessage(Exception exception)
        {
            string message = string.Empty;
            // If the exception is not null add the exception details to the log message.
            if (exception != null)
            {
                // message is still empty here, so no tab separator is added; a null exception
                // yields an empty message line.
                if (!string.IsNullOrWhiteSpace(message))
                {
                    message += "\t\t";
                }

                message += GetExceptionDetailsAsString(0, exception);
            }

            return message;
        }

        /// <summary>
        /// Gets the exceptions details as a well formatted string to use it as log message.
        /// </summary>
        /// <param name="exceptionInnerLevel">The level the inner exception has. Starting with level 0.</param>
        /// <param name="exception">The exception the and its details are added to the log.</param>
        /// <returns>The string representation of the exception and its inner exceptions.</returns>
        private static string GetExceptionDetailsAsString(int exceptionInnerLevel, Exception exception)
        {
            string message = string.Empty;
            if (exceptionInnerLevel > 0)
            {
                message += "\n";
            }

            message += string.Format("Exception-InnerLevel: {0} - Exception-Message: {1} - Exception-StackTrace: {2} - Exception-Source: {3} - Exception-TargetSite: {4}", exceptionInnerLevel, exception.Message, exception.StackTrace, exception.Source, exception.TargetSite);
            if (exception.InnerException != null)
            {
                // Each inner exception is written one level deeper, starting on a new line, so a
                // chain of three prints levels 0, 1 and 2.
                message += GetExceptionDetailsAsString(++exceptionInnerLevel, exception.InnerException);
            }

            return message;
        }
        #endregion
    }
}
