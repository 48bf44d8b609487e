using System;
using System.IO;
using System.Runtime.Serialization;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Models;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [CollectionDefinition(Name)]
    public class EnvCollection : ICollectionFixture<TestEnv>
    {
        public const string Name = "Env";
    }

    /// <summary>
    /// Points %APPDATA% (XDG_CONFIG_HOME under Mono) at a temp folder before the first test and
    /// removes it after the last.
    /// </summary>
    public sealed class TestEnv : IDisposable
    {
        public TestEnv()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "NextShellCommonTests-" + Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir.FullName);
            AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public static string AppData { get; private set; }

        public static string NewDir() => Directory.CreateDirectory(Path.Combine(AppData, Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// GeneralSettings as its constructor makes them but for the language, which the constructor
        /// asks of LanguageManager: Mono can't load that type (a static field of a WPF type).
        /// </summary>
        public static GeneralSettings General()
        {
            var general = (GeneralSettings)FormatterServices.GetUninitializedObject(typeof(GeneralSettings));
            general.Id = "general";
            general.DisplayLabelId = 6;
            general.LanguageId = 1;
            general.Proxy = new ProxySettings();
            general.IsClearCacheEnabled = true;
            return general;
        }

        public void Dispose()
        {
            try
            {
                if (AppData.StartsWith(Path.GetTempPath()))
                {
                    Directory.Delete(AppData, true);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
