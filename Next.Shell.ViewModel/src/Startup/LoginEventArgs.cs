/*
 * Immutable event data for a login, carrying the parsed command-line arguments and whether
 * automatic login is allowed.
 */
using System;
using Next.Shell.Common.CommandLine;

namespace Next.Shell.ViewModel.Startup
{
    public class LoginEventArgs : EventArgs
    {
        public LoginEventArgs(NextShellArguments args, bool isAutoLoginAllowed)
        {
            Arguments = args;
            IsAutoLoginAllowed = isAutoLoginAllowed;
        }

        public NextShellArguments Arguments { get; }
        public bool IsAutoLoginAllowed { get; }
    }
}
