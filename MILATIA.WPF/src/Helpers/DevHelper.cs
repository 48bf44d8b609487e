/*
 * Development-time helpers; MeasurePerformance times a single action with one shared Stopwatch.
 */
namespace MILATIA.WPF.Helpers
{
    using System;
    using System.Diagnostics;

    public static class DevHelper
    {
        private static Stopwatch Watch = new Stopwatch();
        public static void DoAssert(string message, bool condition = true)
        {
        }

        public static void DoWarning(string message, bool condition = true)
        {
        }

        /// <summary>
        /// The watch is reset before each run, and the elapsed time stays in Watch after it stops.
        /// </summary>
        public static void MeasurePerformance(Action action)
        {
            Watch.Reset();
            Watch.Start();

            action.Invoke();

            Watch.Stop();
        }
    }
}
