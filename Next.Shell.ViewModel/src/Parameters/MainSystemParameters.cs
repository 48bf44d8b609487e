/*
 * Bundles the main system's startup state: ghost, terminal-server and universal mode flags, the
 * parsed arguments, controllers for shell config, application, registry and settings, a logger,
 * and the catalogs keyed by string along with universal catalog infos.
 * CatalogSelectionWindowDataContext filters the Catalogs dictionary for logged-in entries and uses
 * its keys as the selectable Ids.
 */
using System.Collections.Generic;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;
using Next.Shell.Common.CommandLine;
using Next.Shell.Common.Registry;
using Next.Shell.Common.Settings;
using Next.Shell.ViewModel.Startup;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;

namespace Next.Shell.ViewModel.Parameters
{
    public class MainSystemParameters
    {
        public bool IsGhostSystem { get; set; }
        public bool IsInTerminalServerMode { get; set; }
        public bool IsUniversalNextShell { get; set; }
        public NextShellArguments Arguments { get; set; }
        public IShellConfigController ConfigServiceController { get; set; }
        public IApplicationManager NextShellAppManager { get; set; }
        public IRegistryController NextShellRegistryController { get; set; }
        public ISettingsController SettingsController { get; set; }
        public ITracer NextShellLogger { get; set; }
        public IDictionary<string, CatalogSystem> Catalogs { get; set; }
        public IEnumerable<CatalogInfo> UniversalCatalogInfos { get; set; }
    }
}
