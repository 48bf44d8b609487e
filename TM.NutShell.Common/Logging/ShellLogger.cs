/*
 * Each entry goes two ways: to a Serilog file logger built once in the constructor, and to the
 * optional trace source. The four level methods and LogAsync all lead into Log, which maps the
 * TraceEventType to a Serilog level. The trace source's name, or "log" when there is none, names
 * the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Serilog;
using Serilog.Events;

namespace TM.NutShell.Common.Logging
{
    /// <summary>
    /// Writes a daily log file under %APPDATA%\logPath through Serilog and hands each entry to the
    /// trace source too. On a terminal server, where several users share the program, each user
    /// gets a folder of their own.
    /// </summary>
    public class ShellLogger : ITracer
    {
        private readonly ILogger logger;
        private readonly TraceSource traceSource;

        public ShellLogger(string logPath, TraceSource traceSource, bool isTerminalServerMode)
        {
            this.traceSource = traceSource;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), logPath);
            if (isTerminalServerMode)
            {
                folder = Path.Combine(folder, Environment.UserName);
            }

            // The Verbose minimum lets every mapped level through. The daily roll puts the date
            // before ".log", and shared lets several processes append to the same file.
            logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.File(Path.Combine(folder, (traceSource?.Name ?? "log") + "-.log"),
                    rollingInterval: RollingInterval.Day,
                    shared: true)
                .CreateLogger();
        }

        public void Critical(object data) => Log(data, TraceEventType.Critical);

        public void Error(object data) => Log(data, TraceEventType.Error);

        public void Info(object data) => Log(data, TraceEventType.Information);

        public void Warning(object data) => Log(data, TraceEventType.Warning);

        public void Log(object data, TraceEventType type)
        {
            var level = ToLevel(type);
            if (data is Exception exception)
            {
                // An exception keeps its stack trace in the event, while the message template
                // carries only its Message.
                logger.Write(level, exception, "{Message}", exception.Message);
            }
            else
            {
                logger.Write(level, "{Message}", data);
            }

            // The trace source gets the same entry as text, and null data gives null. Without a
            // trace source, only the file is written.
            traceSource?.TraceEvent(type, 0, data?.ToString());
        }

        public Task LogAsync(object data, TraceEventType type)
        {
            return Task.Run(() => Log(data, type));
        }

        private static LogEventLevel ToLevel(TraceEventType type)
        {
            switch (type)
            {
                case TraceEventType.Critical:
                    return LogEventLevel.Fatal;
                case TraceEventType.Error:
                    return LogEventLevel.Error;
                case TraceEventType.Warning:
                    return LogEventLevel.Warning;
                case TraceEventType.Information:
                    return LogEventLevel.Information;
                default:
                    // Verbose, Start, Stop, Suspend, Resume and Transfer all fall through to
                    // Verbose here.
                    return LogEventLevel.Verbose;
            }
        }
    }
}
