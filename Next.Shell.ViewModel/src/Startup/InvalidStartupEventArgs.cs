/*
 * Event data whose settable IsStartupInvalid flag lets a handler mark startup as invalid.
 */
using System;

namespace Next.Shell.ViewModel.Startup
{
    public class InvalidStartupEventArgs : EventArgs
    {
        public InvalidStartupEventArgs()
        {
        }

        public bool IsStartupInvalid { get; set; }
    }
}
