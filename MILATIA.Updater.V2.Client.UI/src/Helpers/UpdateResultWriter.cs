/*
 * Records in the registry whether the last update ended in error, writing true or false under the
 * value name HasUpdateError at a path taken from the client configuration. The path is resolved
 * only once, on the first call to either public method. The getter runs CacheRegistryPath against
 * the main window's ClientConfig and then clears the delegate, so the search is not repeated even
 * if it found nothing. Both write methods do nothing when no path was found.
 */
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Client.UI.ViewModel;
using MILATIA.Updater.V2.Common.Logic.Helpers;
using System;

namespace MILATIA.Updater.V2.Client.UI.Helpers
{
    public static class UpdateResultWriter
    {
        private const string RegistryKey = "HasUpdateError";
        private static string registryPath = null;
        private static string RegistryPath
        {
            get
            {
                // lazily initialize the registry path on first use
                if (string.IsNullOrEmpty(registryPath) && cacheRegistrypathAction != null)
                {
                    // MainWindowViewModel.MainWindowInstance must be set before the first write,
                    // or this dereference throws.
                    cacheRegistrypathAction(MainWindowViewModel.MainWindowInstance.ClientConfig);
                    cacheRegistrypathAction = null;
                }
                return registryPath;
            }
        }
        private static Action<ClientConfig> cacheRegistrypathAction = CacheRegistryPath;

        public static void WriteErrorUpdateStatus()
        {
            if (!string.IsNullOrEmpty(RegistryPath))
            {
                RegistryHelper.SetRegistryValue(RegistryPath, RegistryKey, true);
            }
        }

        public static void ResetUpdateStatus()
        {
            if (!string.IsNullOrEmpty(RegistryPath))
            {
                RegistryHelper.SetRegistryValue(RegistryPath, RegistryKey, false);
            }
        }

        private static void CacheRegistryPath(ClientConfig parentConfig)
        {
            // Depth-first search: a config with its own path wins. Otherwise the children are
            // tried in order, and the first subtree that yields a path stops the loop.
            if (string.IsNullOrEmpty(registryPath))
            {
                if (string.IsNullOrEmpty(parentConfig.UpdateResultRegistryPath))
                {
                    foreach (ClientConfig childClientConfig in parentConfig.ChildClients)
                    {
                        CacheRegistryPath(childClientConfig);
                        if (!string.IsNullOrEmpty(registryPath))
                        {
                            break;
                        }
                    }
                }
                else
                {
                    registryPath = parentConfig.UpdateResultRegistryPath;
                }
            }
        }
    }
}
