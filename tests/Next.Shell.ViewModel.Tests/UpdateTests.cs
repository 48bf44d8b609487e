using System;
using System.IO;
using Microsoft.Win32;
using MILATIA.Serialization;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Core.Tests;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Models;
using Next.Shell.ViewModel.Update;
using Next.Shell.ViewModel.Update.States;
using Xunit;

namespace Next.Shell.ViewModel.Tests
{
    /// <summary>
    /// The shell's self-update through TM.NutShell.Updater and the updater (the core tests' registry
    /// key, stand-in server and an updater client that writes its arguments to args.txt).
    /// </summary>
    public class UpdateTests
    {
        private const string ResultKey = @"Software\MILATIA GmbH\NextShellApp";

        /// <summary>
        /// The start's update check and update (AppConfigurator.UpdateNextShell) and the main
        /// window's notice of a new version: nothing without an updater or a newer version; a newer
        /// one goes to the updater and ends completed, or cancelled when the updater reports an
        /// error, which ends the shell.
        /// </summary>
        [Fact]
        public void UpdateRunsTheUpdaterOnlyForANewerVersion()
        {
            using (var env = new Env())
            {
                try
                {
                    var context = Context();
                    var log = new Tracer();
                    env.SetRegistry("InstallPath", Path.Combine(env.Root, "none"));
                    env.AddVersion("NextShellApp", "2.0.0.0", null);
                    Assert.False(context.ExistsNewVersion());
                    Assert.False(context.Update(log, "/x", false));

                    string args = Path.Combine(env.InstallUpdater(), "args.txt");
                    Directory.Delete(Path.Combine(env.Root, "data", "updater", "NextShellApp"), true);
                    Assert.False(context.ExistsNewVersion());
                    Assert.False(context.Update(log, "/x", false));
                    Assert.False(File.Exists(args));

                    env.AddVersion("NextShellApp", "2.0.0.0", null);
                    Assert.True(context.ExistsNewVersion());
                    Assert.False(context.Update(log, "/x", false));
                    Assert.IsType<UpdateCompletedState>(context.State);
                    Assert.True(File.Exists(args));

                    Registry.CurrentUser.CreateSubKey(ResultKey).SetValue("HasUpdateError", bool.TrueString);
                    Assert.True(context.Update(log, "/x", false));
                    Assert.IsType<CanceledState>(context.State);
                    Assert.Empty(log.Entries);
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(ResultKey, false);
                }
            }
        }

        /// <summary>
        /// The main window's forced update hands the shell to the updater as if no version were
        /// installed, with the settings' language and the shell's arguments.
        /// </summary>
        [Fact]
        public void ForcedUpdateHandsTheShellToTheUpdater()
        {
            using (var env = new Env())
            {
                string args = Path.Combine(env.InstallUpdater(), "args.txt");
                env.AddVersion("NextShellApp", "2.0.0.0", null);
                var log = new Tracer();

                Assert.False(Context().Update(log, "/x", false, true));

                string folder = Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "NextShellApp");
                Assert.Equal(new[] { "1", folder }, File.ReadAllLines(args));
                var config = XmlSerializer.DeserializeFromFile<ClientConfig>(Path.Combine(folder, "config.xml"));
                Assert.Equal(new object[] { "NextShellApp", "0.0.0.0", "/x", (short)2055 },
                    new object[] { config.ApplicationID, config.VersionNo, config.RestartCommands, config.LanguageID });
                Assert.Empty(log.Entries);
            }
        }

        /// <summary>
        /// The updater's versions that the shell's JS meta object reports: the file's version, with
        /// the registry's beside it when they differ.
        /// </summary>
        [Fact]
        public void UpdaterVersionsComeFromTheRegistryAndTheFiles()
        {
            using (var env = new Env())
            {
                string program = typeof(NextShellUpdateContext).Assembly.Location;
                string client = env.Folder("client");
                string service = env.Folder("service");
                File.Copy(program, Path.Combine(client, "MILATIA.Updater.V2.Client.UI.exe"));
                File.Copy(program, Path.Combine(service, "MILATIA.Updater.V2.Service.exe"));
                env.SetRegistry("InstallPath", client);
                env.SetRegistry("ServiceInstallpath", service);
                env.SetRegistry("ClientVersion", "0.0.0.0");
                env.SetRegistry("ServiceVersion", "2.1.0.0");

                var versions = NextShellUpdateContext.Instance.GetUpdaterClientRegistryVersion();

                Assert.Equal("0.0.0.0", versions.GetClientVersion());
                Assert.Equal("0.0.0.0 (Registry: 2.1.0.0)", versions.GetServiceVersion());
            }
        }

        /// <summary>
        /// The context as the start sets it up: the shell's settings and its ids on the update server.
        /// </summary>
        private static NextShellUpdateContext Context()
        {
            ISettingsController settings = new SettingsController();
            settings.Settings.Collection.Add(new GeneralSettings { LanguageId = 2055 });
            var context = NextShellUpdateContext.Instance;
            context.SettingsController = settings;
            context.NextShellApplicationId = "NextShellApp";
            context.NextShellUpdaterId = "next-updater";
            return context;
        }
    }
}
