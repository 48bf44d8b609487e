/*
 * Reads and writes the control-file and order paths, which are stored as string values under a
 * per-system catalogue client key in HKEY_LOCAL_MACHINE, and reads the WVC client path from
 * HKEY_CURRENT_USER. Factory holds one shared instance, whose constructor works out the platform
 * bitness and builds a native and a WOW6432Node key path from the configured system name. Reads
 * pick one of the two keys by bitness and expand %APPDATA%. Direct writes go to both keys. For
 * elevated writes, the two Set...Argument methods append REG ADD commands to one StringBuilder,
 * and Update runs the result in a hidden, elevated command processor.
 */
using Microsoft.Win32;
using Next.Shell.Common.Exceptions;
using Next.Shell.Common.Interfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.HelperTypes;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;
using TM.NutShell.Common.Registry;
using static System.Environment;

namespace Next.Shell.Common.Registry {
    public class NextShellRegistryHandler : RegistryHandler, INextShellRegistryHandler {
        /// <summary>
        /// The static field builds the single instance once per process, so the configuration
        /// lookup and environment reads in the constructor run only once.
        /// </summary>
        public static class Factory {
            private static readonly INextShellRegistryHandler Instance = new NextShellRegistryHandler();

            public static INextShellRegistryHandler Get() {
                return Instance;
            }
        }

        public const string RegistryControlFileKey = "Control";
        public const string RegistryOrderKey = "Order";
        public const string ControlFileName = "Controlfile.cf";
        public const string WVCRegistryPath = @"Software\Norvitor\WVC-Client";
        public const string WVCPathKey = "PATH";

        private const string AppData = "%APPDATA%";

        /// <summary>
        /// Cached last values. They are set by the two Read methods and the two Set...Argument
        /// methods, but not by CreateControlFilePath or CreateOrderPath.
        /// </summary>
        string INextShellRegistryHandler.ControlFilePath { get; set; }
        string INextShellRegistryHandler.OrderPath { get; set; }

        private readonly string registryKeyPath;
        private readonly string registryKeyPathWow6432Node;
        private readonly string appDataDirectory;
        private readonly bool is32BitPlatform = false;

        private NextShellRegistryHandler() {
            string architecture = GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            string architectureW6432 = GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            // A 32-bit Windows has PROCESSOR_ARCHITECTURE x86 and no PROCESSOR_ARCHITEW6432. A
            // 32-bit process on 64-bit Windows sees x86 plus ARCHITEW6432, so it counts as 64-bit
            // and uses the WOW6432Node key.
            if (architecture == "x86" && architectureW6432 == null) {
                is32BitPlatform = true;
            }

            var config = NextShellConfig.Factory.Create(isServer: true);

            // Path.Combine only joins key segments with backslashes, so the system name becomes
            // the last key segment. If SystemName is null, Path.Combine throws here, so both paths
            // are non-null once construction succeeds.
            registryKeyPath = Path.Combine(@"SOFTWARE\MILATIA GmbH\CatClient", config.SystemName);
            registryKeyPathWow6432Node = Path.Combine(@"SOFTWARE\WOW6432Node\MILATIA GmbH\CatClient", config.SystemName);
            appDataDirectory = GetFolderPath(SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// Returns null when Read fails, and the cached ControlFilePath is overwritten with that
        /// null as well. ReadOrderPath behaves the same way for OrderPath.
        /// </summary>
        string INextShellRegistryHandler.ReadControlFilePath() {
            string output = Read(RegistryControlFileKey);
            ((INextShellRegistryHandler)this).ControlFilePath = output;
            return output;
        }

        string INextShellRegistryHandler.ReadOrderPath() {
            string output = Read(RegistryOrderKey);
            ((INextShellRegistryHandler)this).OrderPath = output;
            return output;
        }

        string INextShellRegistryHandler.GetWVCClientPath() {
            try {
                // A NullReferenceException from the base Read is rethrown as
                // RegistryKeyNotFoundException naming the key path and value name. Other
                // exceptions pass through unchanged.
                return Read(Microsoft.Win32.Registry.CurrentUser, WVCRegistryPath, WVCPathKey);
            }
            catch (NullReferenceException e) {
                throw new RegistryKeyNotFoundException($@"Registry key notfound: {WVCRegistryPath}/{WVCPathKey}", e);
            }
        }

        /// <summary>
        /// Returns false rather than throwing when creating the directory or either registry write
        /// fails, as described at Create.
        /// </summary>
        bool INextShellRegistryHandler.CreateControlFilePath(string newControlFilePath) {
            return Create(RegistryControlFileKey, newControlFilePath);
        }

        bool INextShellRegistryHandler.CreateOrderPath(string newOrderPath) {
            return Create(RegistryOrderKey, newOrderPath);
        }

        /// <summary>
        /// Returns the same key that Read consults: the native path on 32-bit Windows, otherwise
        /// the WOW6432Node path.
        /// </summary>
        public string GetRegistryKeyPath() {
            if (is32BitPlatform) {
                return registryKeyPath ?? "";
            }
            else {
                return registryKeyPathWow6432Node ?? "";
            }
        }

        /// <summary>
        /// Expects the text built by the Set...Argument methods. It strips the last two characters,
        /// which are the "&amp; " after the final REG ADD; e.g. ...\d "C:\Data" &amp; becomes ...\d
        /// "C:\Data". A non-blank one-character argument makes Remove throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Update(string arguments) {
            if (string.IsNullOrWhiteSpace(arguments)) {
                throw new ArgumentNullException("Argument: arguments can not be null, empty or whitespace");
            }
            string finalArguments = arguments.Remove(arguments.Length - 2, 2);

            ProcessStartInfo startInfo = new ProcessStartInfo {
                FileName = GetCommandsHelper.GetCmdCommand(),
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                Verb = "runas",
                Arguments = finalArguments
            };

            // The runas verb requests elevation, and Process.Start returns without waiting, so the
            // registry may still be unchanged when Update returns.
            Process.Start(startInfo);
        }

        /// <summary>
        /// Always starts with the /c prefix, so it must be the first call on an empty builder.
        /// SetOrderPathArgument can follow and then omits /c. Unlike Create, this method neither
        /// turns the AppData folder into %APPDATA% nor creates the directory.
        /// </summary>
        public void SetControlfileArgument(StringBuilder builder, string controlFileValue) {
            if (string.IsNullOrWhiteSpace(controlFileValue)) {
                throw new ArgumentNullException("Argument: controlFileValue can not be null, empty or whitespace");
            }
            // Quotes are rejected because the value goes inside double quotes in the command
            // string.
            if (controlFileValue.Contains("\"")) {
                throw new ArgumentException("Argument: controlFileValue can not contain quotation marks");
            }

            // A trailing backslash is doubled so that it does not escape the closing quote on the
            // command line. For example, C:\Data\ is written as C:\Data\\ inside the quotes.
            string value = controlFileValue.EndsWith(@"\") ? $@"{controlFileValue}\" : controlFileValue;
            builder.Append(
                "/c REG ADD \"HKEY_LOCAL_MACHINE\\" + registryKeyPath + "\" /f /v Control /t REG_SZ /d \"" + value + "\" & ");
            // This second command targets the WOW6432Node key. The cached ControlFilePath then
            // keeps the caller's value without the doubled backslash.
            builder.Append(@"REG ADD ""HKEY_LOCAL_MACHINE\" + registryKeyPathWow6432Node + @""" /f /v Control /t REG_SZ /d """ + value + @""" & ");

            ((INextShellRegistryHandler)this).ControlFilePath = controlFileValue;
        }

        public void SetOrderPathArgument(StringBuilder builder, string orderPathValue) {
            if (string.IsNullOrWhiteSpace(orderPathValue)) {
                throw new ArgumentNullException("Argument: orderPathValue can not be null, empty or whitespace");
            }
            if (orderPathValue.Contains("\"")) {
                throw new ArgumentException("Argument: orderPathValue can not contain quotation marks");
            }

            string value = orderPathValue.EndsWith("\\") ? $@"{orderPathValue}\" : orderPathValue;
            // Adds /c only when nothing precedes it, so this method works on its own or after
            // SetControlfileArgument in the same command line.
            if (builder.Length == 0) {
                builder.Append(
                    "/c REG ADD \"HKEY_LOCAL_MACHINE\\" + registryKeyPath + "\" /f /v Order /t REG_SZ /d \"" + value +
                    "\" & ");
            }
            else {
                builder.Append(
                    "REG ADD \"HKEY_LOCAL_MACHINE\\" + registryKeyPath + "\" /f /v Order /t REG_SZ /d \"" + value +
                    "\" & ");
            }

            builder.Append("REG ADD \"HKEY_LOCAL_MACHINE\\" + registryKeyPathWow6432Node +
                           "\" /f /v Order /t REG_SZ /d \"" + value + "\" & ");

            ((INextShellRegistryHandler)this).OrderPath = orderPathValue;
        }


        /// <summary>
        /// Any exception is logged to the Kibana and debug logs and turns into null.
        /// </summary>
        private string Read(string keyName) {
            try {
                string output = is32BitPlatform ? Read(Microsoft.Win32.Registry.LocalMachine, registryKeyPath, keyName) : Read(Microsoft.Win32.Registry.LocalMachine, registryKeyPathWow6432Node, keyName);

                // A stored %APPDATA% placeholder is expanded to this user's roaming AppData
                // folder, e.g. %APPDATA%\Orders becomes <AppData folder>\Orders.
                if (!string.IsNullOrWhiteSpace(output) && output.Contains(AppData)) {
                    return output.Replace(AppData, appDataDirectory);
                }

                return output;
            }
            catch (Exception e) {
                var loggerService = LogServiceProvider.Instance;
                e.Error(loggerService.Get(ELogService.Kibana), loggerService.Get(ELogService.Debug));
                return null;
            }
        }

        /// <summary>
        /// Any failure is logged and returns false. This includes a null keyValue, which fails at
        /// Contains.
        /// </summary>
        private bool Create(string keyName, string keyValue) {
            try {
                string converted = keyValue;

                // Contains and Replace are case-sensitive, so a path that differs only in letter
                // case from the AppData folder is stored unchanged. The directory is created from
                // the unconverted keyValue.
                if (converted.Contains(appDataDirectory)) {
                    converted = converted.Replace(appDataDirectory, AppData);
                }

                if (!new DirectoryInfo(keyValue).Exists) {
                    Directory.CreateDirectory(keyValue);
                }

                // The two writes are independent, so if the second one throws, the first key has
                // already been written and false is still returned.
                Create(Microsoft.Win32.Registry.LocalMachine, registryKeyPath, keyName, converted);
                Create(Microsoft.Win32.Registry.LocalMachine, registryKeyPathWow6432Node, keyName, converted);
                return true;
            }
            catch (Exception e) {
                var loggerService = LogServiceProvider.Instance;
                e.Error(loggerService.Get(ELogService.Kibana), loggerService.Get(ELogService.Debug));
                return false; ;
            }
        }
    }
}
