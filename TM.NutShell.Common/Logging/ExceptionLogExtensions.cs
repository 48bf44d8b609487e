using System;

namespace TM.NutShell.Common.Logging
{
    public static class ExceptionLogExtensions
    {
        /// <summary>
        /// Logs the exception as an error to each given target; targets that are not registered
        /// (null) are skipped.
        /// </summary>
        public static void Error(this Exception exception, params ITracer[] tracers)
        {
            foreach (var tracer in tracers)
            {
                tracer?.Error(exception);
            }
        }
    }
}
