using System.Diagnostics;
using System.Threading.Tasks;

namespace TM.NutShell.Common.Logging
{
    /// <summary>
    /// A log target. The data is a message, an exception or any object the target knows.
    /// </summary>
    public interface ITracer
    {
        void Critical(object data);

        void Error(object data);

        void Info(object data);

        void Warning(object data);

        void Log(object data, TraceEventType type);

        Task LogAsync(object data, TraceEventType type = TraceEventType.Information);
    }
}
