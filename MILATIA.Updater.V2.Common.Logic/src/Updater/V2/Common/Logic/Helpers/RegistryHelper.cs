using System;
using Microsoft.Win32;

namespace MILATIA.Updater.V2.Common.Logic.Helpers
{
    public static class RegistryHelper
    {
        public static object GetRegistryValue(string registryItem, object defaultValue)
        {
            // from 32-bit app, opens the 32-bit registry on a 64-bit os
            var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MILATIA GmbH\\MILATIA.Updater.V2");
            // A missing key yields the default, same as a missing value.
            if (key != null)
                return key.GetValue(registryItem, defaultValue);

            return defaultValue;
        }

        public static void SetRegistryValue(string registryItem, object value)
        {
            // write to HKLM key
            SetUpdaterRegistryValue(RegistryView.Registry64, registryItem, value);

            // On a 32-bit OS Registry64 already maps to the only view, so the second write is
            // skipped.
            if (Environment.Is64BitOperatingSystem)
                SetUpdaterRegistryValue(RegistryView.Registry32, registryItem, value);
        }

        /// <summary>
        /// Writes a value under a key other than the updater's, named with its root, e.g.
        /// HKEY_CURRENT_USER\Software\Vendor\Product; the key is created when missing.
        /// </summary>
        public static void SetRegistryValue(string registryPath, string registryItem, object value)
        {
            Registry.SetValue(registryPath, registryItem, value);
        }

        private static void SetUpdaterRegistryValue(RegistryView view, string registryItem, object value)
        {
            // Opened writable, so this needs write access to HKLM; the key is never created, so a
            // missing key means the value is silently not written in that view.
            var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey("SOFTWARE\\MILATIA GmbH\\MILATIA.Updater.V2", true);
            if (key != null)
            {
                key.SetValue(registryItem, value);
            }
        }
    }
}
