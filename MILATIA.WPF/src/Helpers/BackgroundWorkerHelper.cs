namespace MILATIA.WPF.Helpers
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    public static class BackgroundWorkerHelper
    {
        /// <summary>
        /// Queues the action on the application's UI thread with the given priority and returns a
        /// task that completes when it has run.
        /// </summary>
        public static Task RunTaskOnMainThreadAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            return dispatcher.InvokeAsync(action, priority).Task;
        }
    }
}
