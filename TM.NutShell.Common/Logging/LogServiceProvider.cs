using System.Collections.Concurrent;

namespace TM.NutShell.Common.Logging
{
    /// <summary>
    /// The log targets of the process, one per <see cref="ELogService"/>.
    /// </summary>
    public sealed class LogServiceProvider
    {
        private readonly ConcurrentDictionary<ELogService, ITracer> services = new ConcurrentDictionary<ELogService, ITracer>();

        private LogServiceProvider()
        {
        }

        public static LogServiceProvider Instance { get; } = new LogServiceProvider();

        /// <summary>
        /// Registers the target under the service, replacing an earlier one.
        /// </summary>
        public void Register(ELogService service, ITracer tracer)
        {
            services[service] = tracer;
        }

        /// <summary>
        /// The target registered under the service, or null when there is none.
        /// </summary>
        public ITracer Get(ELogService service)
        {
            return services.TryGetValue(service, out var tracer) ? tracer : null;
        }
    }
}
