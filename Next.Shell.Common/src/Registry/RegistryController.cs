/*
 * Manages the Control and Order string values of a catalog's CatClient key under a supplied
 * registry root. The constructor builds two paths, a plain one and a WOW6432Node one, and probes
 * both values, logging any failures. CreateEntry writes a value to both paths with the user's
 * AppData folder replaced by %APPDATA%. GetEntry reads from the path that GetUsedPath picks for
 * the platform and expands that placeholder again. GetCommand builds a cmd argument string of REG
 * ADD commands for only the values that differ, and Update runs it in a hidden cmd process and
 * waits for it to finish.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Common.Registry
{
    /// <summary>
    /// Controls the entries in the registry
    /// </summary>
    public class RegistryController : IRegistryController
    {
        /// <summary>
        /// The control registerKey
        /// </summary>
        public static readonly string ControlKey = "Control";

        /// <summary>
        /// The order registerKey
        /// </summary>
        public static readonly string OrderKey = "Order";

        /// <summary>
        /// The platform counts as 32-bit only when the process reports x86 and
        /// PROCESSOR_ARCHITEW6432 is unset. A 32-bit process on 64-bit Windows has that variable
        /// set, so it selects the WOW6432Node path.
        /// </summary>
        private static readonly bool is32BitPlatform = (Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") == "x86"
                                          && Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == null);

        /// <summary>
        /// Stored values hold this placeholder in place of the roaming AppData folder path.
        /// CreateEntry substitutes it and GetEntry expands it back.
        /// </summary>
        private static readonly string AppDataSnipet = "%APPDATA%";
        private static readonly string AppDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        private static readonly string x86RegistryPath = @"SOFTWARE\MILATIA GmbH";
        private static readonly string x64RegistryPath = @"SOFTWARE\WOW6432Node\MILATIA GmbH";
        private readonly RegistryKey root;
        private readonly ITracer diskLogger;
        /// <summary>
        /// Both fields are paths relative to root. For catalogSystemName "Cat1", x86Path is the
        /// vendor key followed by \CatClient\Cat1.
        /// </summary>
        private string x86Path;
        private string x64Path;

        /// <summary>
        /// Implementation of IRegistryController.
        /// </summary>
        /// <param name="root">Use Registry.CurrenUser.OpenKey(path) to isntantiate for CurrentUser</param>
        /// <param name="catalogSystemName">Name of the Catalog</param>
        /// <param name="diskLogger">The diskLogger</param>
        public RegistryController(RegistryKey root, string catalogSystemName, ITracer diskLogger)
        {
            if (root == null)
            {
                throw new ArgumentNullException($"{nameof(RegistryController)} - Argument: root");
            }

            if (string.IsNullOrWhiteSpace(catalogSystemName))
            {
                throw new ArgumentNullException($"{nameof(RegistryController)} - Argument: catalogSystemName");
            }

            if (diskLogger == null)
            {
                throw new ArgumentNullException($"{nameof(RegistryController)} - Argument: diskLogger");
            }

            this.root = root;
            this.diskLogger = diskLogger;
            var subpath = "CatClient";

            this.x86Path = Path.Combine(x86RegistryPath, subpath, catalogSystemName);
            this.x64Path = Path.Combine(x64RegistryPath, subpath, catalogSystemName);

            // Each probe is wrapped on its own, so a missing Control value still lets Order be
            // checked. Errors only reach the disk log and never stop construction.
            var instance = ((IRegistryController)this);
            try
            {
                instance.GetEntry(ControlKey);
            }
            catch (Exception ex)
            {
                this.diskLogger.Error(ex);
            }

            try
            {
                instance.GetEntry(OrderKey);
            }
            catch (Exception ex)
            {
                this.diskLogger.Error(ex);
            }
        }

        /// <summary>
        /// Creates an Entry in the MILATIA Catalog CatClient Windows Registry
        /// </summary>
        /// <param name="key">The key of the new entry - Order or Control</param>
        /// <param name="value">The value of the entry</param>
        void IRegistryController.CreateEntry(string key, string value)
        {
            // These argument checks sit outside the try, so callers receive them as exceptions.
            // Failures inside the try are only logged.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException($"{nameof(IRegistryController.CreateEntry)} - Argument: key");
            }
            if (key != ControlKey && key != OrderKey)
            {
                throw new InvalidOperationException($"key:{key} is not a valid key");
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentNullException($"{nameof(IRegistryController.CreateEntry)} - Argument: value");
            }

            try
            {
                var synonymizedValue = value;
                if (synonymizedValue.Contains(AppDataDirectory))
                {
                    if (!Directory.Exists(synonymizedValue))
                    {
                        Directory.CreateDirectory(synonymizedValue);
                    }

                    synonymizedValue = synonymizedValue.Replace(AppDataDirectory, AppDataSnipet);
                }
                else
                {
                    // This exception is caught below and only logged, so the caller sees no error
                    // and nothing is written.
                    throw new InvalidOperationException($"{value} does not contain {AppDataDirectory}");
                }

                // The same value goes to both paths whatever the platform, so either view of the
                // registry finds it.
                root.Create<string>(x86Path, key, synonymizedValue);
                root.Create<string>(x64Path, key, synonymizedValue);
            }
            catch (Exception ex)
            {
                this.diskLogger.Error(ex);
            }
        }

        /// <summary>
        /// Receives an entry in the MILATIA Catalog CatClient Windows Registry
        /// </summary>
        /// <param name="key">Receives the value for the given key</param>
        /// <returns>The entry in the Registry for the given key</returns>
        string IRegistryController.GetEntry(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException($"{nameof(IRegistryController.GetEntry)} - Argument: key");
            }

            if (key != ControlKey && key != OrderKey)
            {
                throw new InvalidOperationException($"key:{key} is not a valid key");
            }

            // Only the platform-specific path is read, even though CreateEntry writes to both.
            string validated = root.Read<string>(((IRegistryController)this).GetUsedPath(), key);

            if (!string.IsNullOrWhiteSpace(validated) && validated.Contains(AppDataSnipet))
            {
                return validated.Replace(AppDataSnipet, AppDataDirectory);
            }

            // Null is treated as a missing value and raises an exception. An empty or whitespace
            // string is returned unchanged.
            if (validated == null)
            {
                throw new NullReferenceException($"Method: {nameof(IRegistryController.GetEntry)} Variable: {nameof(validated)}");
            }

            return validated;
        }

        /// <summary>
        /// Retrieve the correct Windows registry path
        /// </summary>
        string IRegistryController.GetUsedPath()
        {
            // Any platform that is not 32-bit, including a 32-bit process on 64-bit Windows, uses
            // the WOW6432Node path.
            if (!is32BitPlatform)
            {
                return x64Path;
            }

            return x86Path;
        }

        /// <summary>
        /// Provides the command line string to change the registry Order and Entry Regkeys
        /// </summary>
        string IRegistryController.GetCommand(string controlValue, string orderValue)
        {
            if (string.IsNullOrWhiteSpace(controlValue))
            {
                throw new ArgumentNullException($"{nameof(IRegistryController.GetCommand)} - Argument: {controlValue}");
            }

            if (string.IsNullOrWhiteSpace(orderValue))
            {
                throw new ArgumentNullException($"{nameof(IRegistryController.GetCommand)} - Argument: {orderValue}");
            }

            // The values are placed inside quoted REG ADD arguments, so a quote or a line break
            // would end the argument or the command early.
            var forbiddenCharacters = new[] { '"', '\r', '\n' };
            if (controlValue.IndexOfAny(forbiddenCharacters) >= 0 || orderValue.IndexOfAny(forbiddenCharacters) >= 0)
            {
                throw new ArgumentException($"{nameof(IRegistryController.GetCommand)} - Arguments contain invalid characters");
            }

            var instance = ((IRegistryController)this);
            // GetEntry throws when a value is missing, so GetCommand fails in that case too. The
            // current values are already expanded, so the arguments must use full AppData paths
            // for the comparison to match.
            var currentCatalogControlValue = instance.GetEntry(ControlKey);
            var currentCatalogOrderValue = instance.GetEntry(OrderKey);

            // An empty result means nothing needs changing. Update rejects blank commands, so
            // callers must check for this before calling it.
            if (currentCatalogControlValue == controlValue && currentCatalogOrderValue == orderValue)
            {
                return string.Empty;
            }

            // Each changed value adds two REG ADD commands, one per path, with /f to overwrite
            // without a prompt. If only Order differs, the list holds two entries.
            IList<string> commandlist = new List<string>();
            if (currentCatalogControlValue != controlValue)
            {
                commandlist.Add($"REG ADD \"{root.Name + '\\' + x86Path}\" /f /v {ControlKey} /t REG_SZ /d \"{controlValue}\"");
                commandlist.Add($"REG ADD \"{root.Name + '\\' + x64Path}\" /f /v {ControlKey} /t REG_SZ /d \"{controlValue}\"");
            }

            if (currentCatalogOrderValue != orderValue)
            {
                commandlist.Add($"REG ADD \"{root.Name + '\\' + x86Path}\" /f /v {OrderKey} /t REG_SZ /d \"{orderValue}\"");
                commandlist.Add($"REG ADD \"{root.Name + '\\' + x64Path}\" /f /v {OrderKey} /t REG_SZ /d \"{orderValue}\"");
            }

            // The /c switch makes cmd run the chained commands and then exit, and " & " runs each
            // command after the one before it.
            return $"/c {string.Join(" & ", commandlist)}";
        }

        /// <summary>
        /// Executes the cmd command provided as string
        /// </summary>
        void IRegistryController.Update(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException($"{nameof(IRegistryController.Update)} - Argument: {command}");
            }

            // The runas verb asks Windows to start cmd elevated, and the hidden window keeps the
            // console out of view.
            using (var p = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = "runas",
                    Arguments = command
                }
            })
            {
                p.Start();

                // This blocks the caller until cmd exits. The exit code is not read.
                p.WaitForExit();
            }
        }
    }
}
