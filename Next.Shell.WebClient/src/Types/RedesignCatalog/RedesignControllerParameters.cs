/*
 * Gathers the host URL, language, configuration, catalog record, settings controller and logger
 * that a redesign catalog controller reads.
 */
using Next.Shell.Common.Configuration;
using TM.NutShell.Common.Logging;
using Next.Shell.Common.Settings;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;

namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    public class RedesignControllerParameters
    {
        public string RedesignHostUrl { get; set; }
        public short CurrentLanguageId { get; set; }
        public INextShellConfiguration Config { get; set; }
        /// <summary>
        /// The record whose fields, such as its local config path, describe the active catalog.
        /// </summary>
        public CatalogInfo CatalogInfo { get; set; }
        public ISettingsController SettingsController { get; set; }
        public ITracer Logger { get; set; }
    }
}
