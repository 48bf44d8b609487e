/*
 * Groups a catalog system with the command-line arguments, a logger and an auto-login flag into
 * one settable object.
 */
using Next.Shell.Common.CommandLine;
using TM.NutShell.Common.Logging;
using Next.Shell.ViewModel.Startup;

namespace Next.Shell.ViewModel.Parameters
{
    public class CatalogSystemParameters
    {
        public CatalogSystem CatalogSystem { get; set; }
        public NextShellArguments Arguments { get; set; }
        public ITracer Logger { get; set; }
        public bool IsAutoLoginAllowed { get; set; }
    }
}
