using System.Diagnostics;
using System.Threading.Tasks;

namespace TM.NutShell.Common.Logging
{
    /// <summary>
    /// A registered log target: hands every entry on to its tracer.
    /// </summary>
    public class LogService : ITracer
    {
        private readonly ITracer tracer;

        public LogService(ITracer tracer)
        {
            this.tracer = tracer;
        }

        public void Critical(object data) => tracer.Critical(data);

        public void Error(object data) => tracer.Error(data);

        public void Info(object data) => tracer.Info(data);

        public void Warning(object data) => tracer.Warning(data);

        public void Log(object data, TraceEventType type) => tracer.Log(data, type);

        public Task LogAsync(object data, TraceEventType type) => tracer.LogAsync(data, type);
    }
}
