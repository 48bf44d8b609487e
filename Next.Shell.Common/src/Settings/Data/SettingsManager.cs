/*
 * Keeps the per-user settings in one lazily created instance. The constructor builds the settings
 * path under roaming AppData from the configured system name and project id, makes sure its folder
 * exists and then loads. Loading runs two migrations in order, from the oldest file to an
 * intermediate file and from there to the encrypted JSON file, and then decrypts and deserializes
 * that JSON file. When nothing can be loaded, fresh settings are built from the first configured
 * URL, with an optional one-time proxy import, and missing proxy settings are filled with
 * defaults. Saving serializes and encrypts on a background task.
 */
using Newtonsoft.Json;
using Next.Shell.Common.Settings.Data.Login;
using Next.Shell.Common.Constants;
using Next.Shell.Common.Enums;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;
using TM.Protect.DataShield;
using TM.Protect.ProtectAPI;
using TM.Protect.ProtectAPI.Crypton;
using static System.Environment;

namespace Next.Shell.Common.Settings.Data {
    public class SettingsManager {
        private const string InitialProxySettingsFileName = "ProxySettings";
        /// <summary>
        /// With the default Lazy mode, concurrent first reads of Instance create only one
        /// SettingsManager. An exception from the constructor is cached and rethrown on every later
        /// access.
        /// </summary>
        private static readonly Lazy<SettingsManager> InstanceValue = new Lazy<SettingsManager>(() => new SettingsManager());

        private SettingsManager() {
            var config = NextShellConfig.Factory.Create(isServer: true);
            NextShellProjectId = config.NextShellProjectId;
            // For example, <AppData>\<Log.MILATIAGmbh>\<SystemName>\<ProjectId>\UserSettings. The
            // file has no extension.
            SettingsFilePath = Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), Log.MILATIAGmbh, config.SystemName,
                NextShellProjectId, NextShellConstants.UserSettingsFileName);

            // The value of the first configured URL entry becomes the login address if fresh
            // settings have to be created.
            var liveUrl = config.Urls.FirstOrDefault().Value;

            FileInfo fileInfo = new FileInfo(SettingsFilePath);
            // Does nothing if the folder already exists. It must run before LoadSettings, because
            // both migrations write their files into this folder.
            fileInfo.Directory?.Create();
            LoadSettings(new[] { typeof(ProxySettings) }, liveUrl);
        }

        /// <summary>
        /// Static event raised when a migration, decryption or deserialization throws. Handlers
        /// added after Instance is first read miss a failure during the constructor's load.
        /// </summary>
        public static event EventHandler LoadSettingsFailed;
        public static SettingsManager Instance => InstanceValue.Value;

        public string SettingsFilePath { get; }
        public string NextShellProjectId { get; }
        /// <summary>
        /// After LoadSettings returns, Settings is not null and neither is its ProxySettings.
        /// </summary>
        public LocalSettings Settings { get; private set; }

        /// <summary>
        /// Can be called again later. If the settings file does not exist, the current Settings
        /// object is kept instead of being replaced.
        /// </summary>
        public void LoadSettings(Type[] extraTypes = null, string liveUrl = null) {
            try {
                // The order matters: the old-format migration writes the intermediate file that
                // MigrateSettingToJson reads next, so a first run with only the oldest file
                // reaches the JSON file in one call.
                MigrateOld256Setting();
                MigrateSettingToJson();

                if (File.Exists(SettingsFilePath)) {
                    Settings =  JsonConvert.DeserializeObject<LocalSettings>(ProtectionService.DecryptDataFromFile(SettingsFilePath));

                    // A stored Windows authentication option is changed to None in memory. The
                    // file only changes on the next SaveSettings.
                    if (Settings?.ProxySettings?.AuthenticationOption == EAuthenticationOption.Windows) {
                        Settings.ProxySettings.AuthenticationOption = EAuthenticationOption.None;
                    }
                }
            }
            catch (System.Exception) {
                // Any failure, including one inside a migration, discards partly loaded settings,
                // so defaults are built below.
                LoadSettingsFailed?.Invoke(this, EventArgs.Empty);
                Settings = null;
            }

            if (Settings == null) {
                Settings = new LocalSettings {
                    NextLoginAddress = liveUrl
                };

                // One-time import: a ProxySettings file beside the project folders seeds the proxy
                // settings and is deleted afterwards. A file that cannot be read is deleted as well
                // and the default proxy settings are used.
                string filePath = Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), Log.MILATIAGmbh, NextShellConfig.Factory.Create(true).SystemName, InitialProxySettingsFileName);
                if (File.Exists(filePath)) {
                    try {
                        NextShellMILATIAProxyData nextShellMILATIAProxyData =
                            DataShield.Instance.DeserializeFile<NextShellMILATIAProxyData>(filePath,
                                HardwareIdentifier.Instance.HardwareVector, null);
                        Settings.ProxySettings = new ProxySettings(nextShellMILATIAProxyData);
                    }
                    catch (System.Exception e) {
                        e.Error(LogServiceProvider.Instance.Get(ELogService.Kibana), LogServiceProvider.Instance.Get(ELogService.Debug));
                    }
                    File.Delete(filePath);
                }
            }

            // Covers both fresh settings with no successful import and loaded files that have no
            // proxy settings.
            if (Settings.ProxySettings == null) {
                Settings.ProxySettings = new ProxySettings {
                    ServerOption = EServerOption.InternetExplorer,
                    AuthenticationOption = EAuthenticationOption.None
                };
            }
        }

        /// <summary>
        /// Returns at once. Serialization of Settings happens on a thread-pool task. Write errors
        /// are logged and swallowed, so the task still completes and callback runs even after a
        /// failed write. The callback is not marshalled back to the calling thread.
        /// </summary>
        public void SaveSettings(Action callback = null) {
            Task.Run(() => {
                    try {
                        ProtectionService.EncryptDataInFile(JsonConvert.SerializeObject(Settings), SettingsFilePath);
                    }
                    catch (System.Exception e) {
                        e.Error(LogServiceProvider.Instance.Get(ELogService.Kibana), LogServiceProvider.Instance.Get(ELogService.Debug));
                    }
                })
                .ContinueWith(x => {
                        callback?.Invoke();
                    },
                    TaskContinuationOptions.OnlyOnRanToCompletion);
        }


        /// <summary>
        /// Runs only when the JSON settings file is missing and the intermediate file exists. Each
        /// password is decrypted with the static vector at key size 128 and re-encrypted with
        /// ProtectionService, and the whole object is then written as encrypted JSON. The
        /// intermediate file stays in place but is not read again once the JSON file exists.
        /// Exceptions here, for example from a null SavedLoginCredentials, reach the catch in
        /// LoadSettings.
        /// </summary>
        private void MigrateSettingToJson() {
            var config = NextShellConfig.Factory.Create(isServer: true);

            string migrationFilePath = Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), Log.MILATIAGmbh,
                config.SystemName,
                NextShellProjectId, NextShellConstants.LocalSettingsFolderName);

            if (!File.Exists(SettingsFilePath) && File.Exists(migrationFilePath)) {
                LocalSettings localSettings = DataShield.Instance.DeserializeFile<LocalSettings>(migrationFilePath, HardwareIdentifier.Instance.HardwareVector);

                foreach (LoginData loginData in localSettings.SavedLoginCredentials) {
                    foreach (LoginCredential loginCredential in loginData.Credentials) {
                        loginCredential.Password =
                            ProtectionService.EncryptInMemoryData(StringCipher.Decrypt(loginCredential.Password,
                                DataShield.Instance.GetStaticVector(), 128));
                    }
                }

                localSettings.NextPassword = ProtectionService.EncryptInMemoryData(
                    StringCipher.Decrypt(localSettings.NextPassword,
                        DataShield.Instance.GetStaticVector(), 128));

                // Only ProxySettings is null-checked, so when it is present MILATIAWebProxy must
                // be non-null. A null or empty proxy password is left unchanged.
                if (!string.IsNullOrEmpty(localSettings.ProxySettings?.MILATIAWebProxy.ProxyPassword)) {
                    localSettings.ProxySettings.MILATIAWebProxy.ProxyPassword
                        = ProtectionService.EncryptInMemoryData(
                            StringCipher.Decrypt(localSettings.ProxySettings.MILATIAWebProxy.ProxyPassword,
                                DataShield.Instance.GetStaticVector(), 128));
                }

                ProtectionService.EncryptDataInFile(JsonConvert.SerializeObject(localSettings), SettingsFilePath);
            }
        }

        /// <summary>
        /// Runs only for the oldest layout: no JSON file, no intermediate file, and an existing
        /// LocalSettings256FileName file. Passwords are decrypted with the Decrypt overload that
        /// takes no key size and re-encrypted at 128. The result is the intermediate file, which
        /// MigrateSettingToJson then converts.
        /// </summary>
        private void MigrateOld256Setting() {
            var config = NextShellConfig.Factory.Create(isServer: true);
            string settingsFolderPath = Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), Log.MILATIAGmbh,
                config.SystemName, NextShellProjectId);

            string oldMigrationFilePath = Path.Combine(settingsFolderPath, NextShellConstants.LocalSettings256FileName);
            string newMigrationFilePath = Path.Combine(settingsFolderPath, NextShellConstants.LocalSettingsFolderName);

            if (!File.Exists(SettingsFilePath) && !File.Exists(newMigrationFilePath) && File.Exists(oldMigrationFilePath)) {
                LocalSettings localSettings = DataShield.Instance.DeserializeFile<LocalSettings>(oldMigrationFilePath,
                    HardwareIdentifier.Instance.HardwareVector);

                foreach (LoginData loginData in localSettings.SavedLoginCredentials) {
                    foreach (LoginCredential loginCredential in loginData.Credentials) {
                        loginCredential.Password = StringCipher.Encrypt(
                            StringCipher.Decrypt(loginCredential.Password, DataShield.Instance.GetStaticVector()),
                            DataShield.Instance.GetStaticVector(), 128);
                    }
                }

                localSettings.NextPassword = StringCipher.Encrypt(
                    StringCipher.Decrypt(localSettings.NextPassword, DataShield.Instance.GetStaticVector()),
                    DataShield.Instance.GetStaticVector(), 128);
                if (!string.IsNullOrEmpty(localSettings.ProxySettings?.MILATIAWebProxy.ProxyPassword)) {
                    localSettings.ProxySettings.MILATIAWebProxy.ProxyPassword = StringCipher.Encrypt(
                        StringCipher.Decrypt(localSettings.ProxySettings.MILATIAWebProxy.ProxyPassword,
                            DataShield.Instance.GetStaticVector()),
                        DataShield.Instance.GetStaticVector(), 128);
                }

                //cause we dont want to delete the old setting file
                DataShield.Instance.SerializedFile(newMigrationFilePath, HardwareIdentifier.Instance.HardwareVector, localSettings);
            }
        }
    }
}
