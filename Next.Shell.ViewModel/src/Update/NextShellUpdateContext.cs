/*
 * Holds one shared instance that checks the installed updater's versions in the machine registry
 * and on disk, and runs the update as a chain of states. The updater id, application id, proxy,
 * language and version data live as statics on UpdaterStateAbstract, so every state reads what
 * this object set. UseSettings copies the proxy and language there before any state runs. Update
 * then alternates HandleStateActions and GetNext until it reaches a canceled or completed state.
 */
namespace Next.Shell.ViewModel.Update
{
    using System;
    using System.Diagnostics;
    using System.IO;

    using Microsoft.Win32;
    using global::Next.Shell.Common.Settings;
    using global::Next.Shell.Common.Settings.Models;
    using TM.NutShell.Common.Extensions;
    using TM.NutShell.Common.Logging;
    using TM.NutShell.Updater.Update.Interfaces;

    using global::Next.Shell.ViewModel.Update.States;

    public sealed class NextShellUpdateContext
    {
        #region Private Constants

        private const string updaterRegistryPath = @"SOFTWARE\MILATIA GmbH\MILATIA.Updater.V2";
        private const string updaterClientInstallRegistryKey = "InstallPath";
        private const string updaterServiceInstallRegistryKey = "ServiceInstallpath";
        private const string updaterClientVersionRegistryKey = "ClientVersion";
        private const string updaterServiceVersionRegistryKey = "ServiceVersion";
        private const string updaterClientFileName = "MILATIA.Updater.V2.Client.UI.exe";
        private const string updaterServiceFileName = "MILATIA.Updater.V2.Service.exe";

        #endregion

        #region Private Fields

        /// <summary>
        /// Lazy in its default thread-safe mode builds exactly one instance, even if several
        /// threads ask for it first at the same time.
        /// </summary>
        private static readonly Lazy<NextShellUpdateContext> InstanceValue = new(() =>
        {
            return new NextShellUpdateContext();
        });

        #endregion

        #region Constructors

        private NextShellUpdateContext()
        {
        }

        #endregion

        #region Public Properties

        public static NextShellUpdateContext Instance => InstanceValue.Value;

        #region ReadWrite

        /// <summary>
        /// Set only by Update, so it stays null until Update is first called.
        /// </summary>
        public IUpdaterState State { get; private set; }

        /// <summary>
        /// The shell's settings: their proxy and language are the update's.
        /// </summary>
        public ISettingsController SettingsController { get; set; }

        /// <summary>
        /// Stored in a static of UpdaterStateAbstract, so every state sees the value and it
        /// outlives any one state.
        /// </summary>
        public string NextShellUpdaterId
        {
            get => UpdaterStateAbstract.UpdaterId;
            set => UpdaterStateAbstract.UpdaterId = value;
        }

        public string NextShellApplicationId
        {
            get => UpdaterStateAbstract.ApplicationId;
            set => UpdaterStateAbstract.ApplicationId = value;
        }

        public string NextShellSystemDisplayName { get; set; }

        #endregion//ReadWrite
        #endregion//Public Properties

        #region Public Methods

        public MILATIAUpdaterVersion GetUpdaterClientRegistryVersion()
        {
            var updaterVersion = new MILATIAUpdaterVersion();
            // Choosing the view by OS bitness makes a 32-bit process on 64-bit Windows read the
            // 64-bit registry instead of the redirected WOW6432Node view.
            using (var localMachineRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32))
            {
                if (localMachineRegistryKey != null)
                {
                    var clientInstallPath = localMachineRegistryKey.Read<string>(updaterRegistryPath, updaterClientInstallRegistryKey);
                    var serviceInstallPath = localMachineRegistryKey.Read<string>(updaterRegistryPath, updaterServiceInstallRegistryKey);
                    // new Version throws on null or on a string not in
                    // major.minor[.build[.revision]] form, so a missing or malformed value ends
                    // the method with an exception.
                    updaterVersion.ClientRegistryVersion = new Version(localMachineRegistryKey.Read<string>(updaterRegistryPath, updaterClientVersionRegistryKey));
                    updaterVersion.ServiceRegistryVersion = new Version(localMachineRegistryKey.Read<string>(updaterRegistryPath, updaterServiceVersionRegistryKey));

                    var updaterClientFullPath = Path.Combine(clientInstallPath, updaterClientFileName);
                    var updaterServiceFullPath = Path.Combine(serviceInstallPath, updaterServiceFileName);

                    // File versions are filled only when the executable exists; otherwise they
                    // keep their initial values, so callers can compare registry and file
                    // versions.
                    if (File.Exists(updaterClientFullPath))
                    {
                        // FileVersion is null when the file has no version resource, and new
                        // Version then throws.
                        var versionString = FileVersionInfo.GetVersionInfo(updaterClientFullPath).FileVersion;
                        updaterVersion.ClientFileVersion = new Version(versionString);
                    }

                    if (File.Exists(updaterServiceFullPath))
                    {
                        var versionString = FileVersionInfo.GetVersionInfo(updaterServiceFullPath).FileVersion;
                        updaterVersion.ServiceFileVersion = new Version(versionString);
                    }

                }
            }

            return updaterVersion;
        }

        public bool ExistsNewVersion()
        {
            UseSettings();
            // Runs only the initializing state's actions and a version lookup. It never touches
            // State and never installs anything.
            var state = new InitializedState(string.Empty, false);
            state.HandleStateActions();
            state.GetConfigsAndVersionInfos();
            // Any difference counts as new, because only inequality is tested and not order.
            return UpdaterStateAbstract.NextShellVersions.CurrentVersion != UpdaterStateAbstract.NextShellVersions.NewVersion;
        }

        public bool Update(ITracer logger, string commandLineArgs, bool closeNextShell, bool isForcedUpdate = false)
        {
            UseSettings();
            // The forced variant is chosen only on request; otherwise the normal initializing
            // state starts the chain.
            State = isForcedUpdate ? new ForcedInitializedState(commandLineArgs, closeNextShell) : new InitializedState(commandLineArgs, closeNextShell);

            while (true)
            {
                var handled = this.State.HandleStateActions(logger);
                // These checks follow HandleStateActions, so a terminal state still runs its
                // actions once. Example: a successful update goes Initialized, then
                // NextShellUpdate, then UpdateCompleted, and returns false. Only cancellation
                // returns true.
                if (this.State is CanceledState)
                {
                    return true;
                }

                if (this.State is UpdateCompletedState)
                {
                    break;
                }

                // The loop has no exit except reaching the canceled or completed state.
                this.State = this.State.GetNext(handled);
            }

            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The proxy (when one is used) and the language of the settings, for the updater.
        /// </summary>
        private void UseSettings()
        {
            // A null SettingsController or missing general settings leaves the proxy and language
            // from an earlier call as they are.
            var generalSettings = SettingsController?.Settings.GetSettings<GeneralSettings>();
            if (generalSettings == null)
            {
                return;
            }

            // Sets the proxy to null when none is used, so a proxy from an earlier call is not
            // kept.
            UpdaterStateAbstract.Proxy = generalSettings.Proxy.UseProxy ? generalSettings.Proxy.GetWebProxy() : null;
            UpdaterStateAbstract.LanguageId = generalSettings.LanguageId;
        }

        #endregion
    }
}
