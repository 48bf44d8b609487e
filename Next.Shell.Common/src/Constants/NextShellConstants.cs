/*
 * Shared file names, folder names and marker strings used by settings and catalogue code, plus the
 * application's install directory, which is looked up from the entry assembly on first use and
 * then cached.
 */
using System.IO;
using System.Reflection;

namespace Next.Shell.Common.Constants
{
    public static class NextShellConstants
    {
        /// <summary>
        /// SettingsManager migrates from the LocalSettings256FileName file to the
        /// LocalSettingsFolderName file, and from there to UserSettingsFileName. Despite its name,
        /// LocalSettingsFolderName is used as a file name.
        /// </summary>
        public const string LocalSettings256FileName = "LocalSettings";
        public const string LocalSettingsFolderName = "Local_Settings";
        public const string UserSettingsFileName = "UserSettings";

        public const string TcdBest3Aw3Xml = "TcdBest3Aw3.xml";
        public const string TcdBest3Txt = "TcdBest3.txt";
        public const string Aw3Txt = "Aw3.txt";

        public const string TcdBest4Txt = "TcdBest4.txt";
        public const string Aw4Txt = "Aw4.txt";

        public const string TcdBest5Txt = "TcdBest5.txt";
        public const string Aw5Txt = "Aw5.txt";

        public const string ElasticLogProject = "next-shell-";
        public const string JalnetraWutschner = "Wütschner";

        public const string MinimumVersion = "0.0.0.0";

        /// <summary>
        /// The cache is refilled on any read that finds it null or whitespace, so the lookup runs
        /// until it yields a non-blank path.
        /// </summary>
        private static string nextShellInstallPath;

        public static string NextShellInstallPath {
            get {
                if (string.IsNullOrWhiteSpace(nextShellInstallPath)) {
                    // The directory part of the entry assembly's location, e.g. an executable at
                    // C:\App\shell.exe gives C:\App.
                    nextShellInstallPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }

                return nextShellInstallPath;
            }
        }

        public const string NewsPath = "ReleaseNotes.nnt";
    }
}
