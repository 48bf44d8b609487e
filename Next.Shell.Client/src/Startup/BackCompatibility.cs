/*
 * Moves catalog configuration files into a per-user application-data folder and refreshes them
 * from online catalog data. Run checks three sources in order: configs already under
 * LocalConfigsDir, configs in the Configuration folder beside the executable, and a config built
 * by NextShellConfig.Factory. The first source that yields anything decides the outcome, and the
 * later sources are skipped. LocalConfigs supplies the config paths for the first two sources. All
 * paths come from app settings read in the constructor, and Dispose only clears them.
 */
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.IO;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Configuration;
using System.Windows;
using TM.NutShell.Common.Logging;
using TM.Protect.DataShield;

namespace Next.Shell.Client.Startup
{
    public class BackCompatibility : IDisposable
    {
        /// <summary>
        /// File name that is looked for in each catalog subfolder and written when migrating.
        /// </summary>
        private string configName;
        private string appDataDir;
        private string wholesalerDir;
        private string oldConfigDir;
        private bool disposedValue;

        public string LocalConfigsDir { get; }

        public BackCompatibility()
        {
            configName = ConfigurationManager.AppSettings["CatalogConfigName"];
            appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            wholesalerDir = ConfigurationManager.AppSettings["CatalogName"];
            oldConfigDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
            // Resolves to AppData\<Log.MILATIAGmbh>\<CatalogName>\<LogDir>\Configuration;
            // Path.Combine throws ArgumentNullException if CatalogName or LogDir is missing from
            // the app settings.
            LocalConfigsDir = Path.Combine(appDataDir, Log.MILATIAGmbh, wholesalerDir, ConfigurationManager.AppSettings["LogDir"], "Configuration");
        }

        public void Run(IEnumerable<CatalogInfo> catalogInfos, bool isNoUpdateEnabled)
        {
            // Change the config location
            var localConfigs = LocalConfigs(LocalConfigsDir);
            // Any() starts the lazy directory scan, and the foreach below scans the directory
            // again from the start.
            if (localConfigs.Any())
            {
                // With updates disabled, existing configs stay as they are, and the legacy sources
                // below are not consulted either.
                if (isNoUpdateEnabled)
                {
                    return;
                }

                foreach (var cfg in localConfigs)
                {
                    var localCatalogParts = cfg.GetLocalConfigParts();
                    // Part 0 is matched against the wholesaler and part 1 against the catalog name
                    // after trimming; SingleOrDefault throws if two catalog infos match, and a
                    // config without a match is left alone.
                    var catalogInfo = catalogInfos.SingleOrDefault(c => c.WholesalerName == localCatalogParts[0].Trim() && c.CatalogName == localCatalogParts[1].Trim());
                    if (catalogInfo == null)
                    {
                        continue;
                    }

                    var decodedLocalBytes = DataShield.Instance.LoadFile(cfg);
                    var decodedOnlineBytes = DataShield.Instance.GetBytes(catalogInfo.Config);
                    if (decodedLocalBytes != decodedOnlineBytes)
                    {
                        // Replaces the local file with the raw online config bytes.
                        File.WriteAllBytes(cfg, catalogInfo.Config);
                    }
                }

                // Returning here means legacy migration only happens while no config exists in the
                // new location.
                return;
            }

            // Legacy layout: catalog subfolders under the executable's own Configuration folder.
            localConfigs = LocalConfigs(oldConfigDir);
            if (localConfigs.Any())
            {
                foreach (var cfg in localConfigs)
                {
                    var localCatalogParts = cfg.GetLocalConfigParts();
                    var catalogInfo = catalogInfos.SingleOrDefault(c => c.WholesalerName == localCatalogParts[0].Trim() && c.CatalogName == localCatalogParts[1].Trim());
                    if (catalogInfo == null)
                    {
                        continue;
                    }

                    // For wholesaler "A" and catalog "B" this gives ...\Configuration\A - B, the
                    // layout LocalConfigs scans, so the next start takes the first branch.
                    var newFolder = Path.Combine(appDataDir, Log.MILATIAGmbh, wholesalerDir, ConfigurationManager.AppSettings["LogDir"], "Configuration", $"{catalogInfo.WholesalerName} - {catalogInfo.CatalogName}");
                    if (!Directory.Exists(newFolder))
                    {
                        Directory.CreateDirectory(newFolder);
                    }

                    // The legacy file only identifies the catalog; its contents are not copied,
                    // and the online config is written instead.
                    File.WriteAllBytes(Path.Combine(newFolder, configName), catalogInfo.Config);
                }

                return;
            }

            // Last resort when neither folder holds configs; the catalog is matched by
            // SystemDisplayName alone.
            var oldConfig = NextShellConfig.Factory.Create(true);
            if (oldConfig != null)
            {
                var catalogInfo = catalogInfos.SingleOrDefault(c => c.SystemDisplayName == oldConfig.SystemDisplayName);
                if (catalogInfo == null)
                {
                    return;
                }

                var newFolder = Path.Combine(appDataDir, Log.MILATIAGmbh, wholesalerDir, ConfigurationManager.AppSettings["LogDir"], "Configuration", $"{catalogInfo.WholesalerName} - {catalogInfo.CatalogName}");
                if (!Directory.Exists(newFolder))
                {
                    Directory.CreateDirectory(newFolder);
                }

                File.WriteAllBytes(Path.Combine(newFolder, configName), catalogInfo.Config);
            }
        }


        /// <summary>
        /// Lazy iterator that yields one path for each direct subfolder of path that contains
        /// configName, without recursing; a missing directory yields nothing, and I/O errors
        /// surface only during enumeration.
        /// </summary>
        public IEnumerable<string> LocalConfigs(string path)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            if (dirInfo.Exists)
            {
                foreach (var folder in dirInfo.EnumerateDirectories())
                {
                    var cfgPath = Path.Combine(path, folder.Name, configName);
                    if (File.Exists(cfgPath))
                    {
                        yield return cfgPath;
                        continue;
                    }
                }
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds no unmanaged resources: it only nulls the path fields, and later calls do nothing
        /// because of disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    oldConfigDir = null;
                    wholesalerDir = null;
                    appDataDir = null;
                    configName = null;
                }

                disposedValue = true;
            }
        }
        #endregion
    }
}
