/*
 * Runs a delegate on the application's dispatcher thread, either queued without waiting or
 * blocking until it has finished.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Next.Shell.Common.Extensions
{
    public static class ApplicationExtensions
    {
        public static void RunOnMainThread(this Application application, Action del, bool runAsync, DispatcherPriority dispatherPriority = DispatcherPriority.Normal)
        {
            // BeginInvoke returns as soon as del is queued. Invoke blocks the caller until del has
            // run at the given priority.
            if (runAsync)
            {
                application.Dispatcher.BeginInvoke(del, dispatherPriority);
            }
            else
            {
                application.Dispatcher.Invoke(del, dispatherPriority);
            }
        }
    }
}
