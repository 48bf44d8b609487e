/*
 * Registry location and value names, plus the client exe name, that together locate and verify the
 * installed updater.
 */
namespace MILATIA.Updater.V2.Access.Constants
{
    public static class AccessConstants
    {
        public const string RegistryInstallPathKey = "InstallPath";
        public const string RegistryURLKey = "URL";
        public const string UpdaterClientExe = "MILATIA.Updater.V2.Client.UI.exe";
        public const string UpdaterRegistryPath = @"SOFTWARE\MILATIA GmbH\MILATIA.Updater.V2";
    }
}
