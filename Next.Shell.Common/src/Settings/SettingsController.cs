/*
 * Keeps user settings as JSON, encrypted with CurrentUser data protection scope, at the file named
 * by parameters.Path. Load first runs two one-time migrations of older files, then decrypts and
 * deserializes, then ValidateLoadedSettings rebuilds the collection as general settings followed
 * by one catalogue entry per configuration. localSettings is a copy of Settings taken after each
 * load and each successful save; HasChanged, HasMandatoryChanges, Reset and
 * GetChangedDmsCatalogSettings compare Settings against it. The static LoadProxySettings reads
 * proxy settings without an instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Settings.Data.Login;
using Next.Shell.Common.Settings.Models;
using TM.NutShell.Common.Configuration;
using TM.Protect.ProtectAPI.Crypton;
using TM.NutShell.Common.Logging;
using TM.Protect.DataShield;
using TM.Protect.ProtectAPI;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Settings.Data;
using SettingsBase = Next.Shell.Common.Settings.Models.SettingsBase;

namespace Next.Shell.Common.Settings
{
	public class SettingsController : ISettingsController
	{
		#region Fields

		/// <summary>
		/// Extra known types for the binary LocalSettings file that MigrateOld256Setting reads and
		/// writes; the parameterless saves also pass them.
		/// </summary>
		private static Type[] customTypes =
		{
			typeof(CatalogSettings),
			typeof(GeneralSettings),
			typeof(RedesignCatalogSettings),
			typeof(ProxySettings),
			typeof(SettingsBase),
		};

		/// <summary>
		/// Snapshot of Settings from the last load or successful save, kept as a separate copy so
		/// that edits to Settings do not reach it.
		/// </summary>
		private UserSettings localSettings;
		private SettingsControllerParameters parameters;

		#endregion

		#region Constructors

		/// <summary>
		/// Leaves parameters null, so SetParameters must be called before Load or any Save.
		/// </summary>
		public SettingsController()
		{
			this.localSettings = new UserSettings();
			this.Settings = new UserSettings();
		}

		/// <summary>
		/// Creates the folder of Path up front so later encrypted writes can create the file there;
		/// Settings stays null until Load runs.
		/// </summary>
		public SettingsController(SettingsControllerParameters parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException($"{nameof(SettingsController)} - Argument: {nameof(parameters)}");
			}

			this.parameters = parameters;
			var fileInfo = new FileInfo(fileName: this.parameters.Path);

			if (fileInfo.Directory.Exists == false)
			{
				fileInfo.Directory.Create();
			}
		}

		#endregion

		#region Events

		public event EventHandler LoadSettingsFailed;

		#endregion

		#region Properties

		public UserSettings Settings { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Order matters: the 256-bit migration writes Local_Settings, which the JSON migration
		/// then reads and turns into the file at Path, so both must run before decryption. Any
		/// exception raises LoadSettingsFailed and leaves Settings null.
		/// </summary>
		void ISettingsController.Load()
		{
			try
			{
				this.MigrateOld256Setting();
				this.MigrateSettingToJson();
				var value = ProtectionService.DecryptDataFromFile(this.parameters.Path, DataProtectionScope.CurrentUser);
				this.Settings = JsonConvert.DeserializeObject<UserSettings>(
					value: value,
					new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

				var generalSettings = this.Settings?.GetSettings<GeneralSettings>();
				if (generalSettings is not null)
				{
					// A stored Windows proxy authentication option is turned into None on every
					// load path in this class, so it never stays in memory.
					if (generalSettings.Proxy?.AuthenticationOption == EAuthenticationOption.Windows)
						generalSettings.Proxy.AuthenticationOption = EAuthenticationOption.None;
				}
			}
			catch (Exception)
			{
				this.LoadSettingsFailed?.Invoke(sender: this, e: EventArgs.Empty);
				this.Settings = null;
			}

			// Runs after both success and failure; with Settings null it builds defaults.
			this.ValidateLoadedSettings();
		}

		/// <summary>
		/// Looks for proxy data in order: the separate proxy file first, then the UserSettings file
		/// under the LogDir folder, and otherwise returns a default ProxySettings.
		/// </summary>
		public static ProxySettings LoadProxySettings()
		{
			_ = ConfigurationManager.AppSettings["CatalogConfigName"];
			var logDir = ConfigurationManager.AppSettings["LogDir"];
			var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			var catalogName = ConfigurationManager.AppSettings["CatalogName"];

			var logPath = System.IO.Path.Combine("MILATIA Gmbh", catalogName, logDir);
			var proxyPath = System.IO.Path.Combine(localAppData, Log.MILATIAGmbh, catalogName, "ProxySettings");
			// The logger is only written to when reading the UserSettings file fails.
			ITracer snapinLog = new ShellLogger(logPath, new System.Diagnostics.TraceSource("ProxySettings"), false);
			// Unlike ValidateLoadedSettings, this path leaves the proxy file in place.
			if (File.Exists(proxyPath))
			{
				var proxyData = DataShield.Instance.DeserializeFile<NextShellMILATIAProxyData>(
					path: proxyPath,
					key: HardwareIdentifier.Instance.HardwareVector);
				if (proxyData.AuthenticationType == EAuthenticationOption.Windows)
					proxyData.AuthenticationType = EAuthenticationOption.None;

				return new ProxySettings(proxyData);
			}

			var path = System.IO.Path.Combine(localAppData, Log.MILATIAGmbh, catalogName, logDir, "UserSettings");

			try
			{
				var bytes = ProtectionService.DecryptDataFromFile(path, DataProtectionScope.CurrentUser);
				var settingsData = JsonConvert.DeserializeObject<UserSettings>(bytes, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
				var generalSettings = settingsData.GetSettings<GeneralSettings>();
				if (generalSettings.Proxy.AuthenticationOption == EAuthenticationOption.Windows)
					generalSettings.Proxy.AuthenticationOption = EAuthenticationOption.None;
				
				return new ProxySettings(generalSettings.Proxy);
			}
			catch (Exception e)
			{
				// Any failure here (missing file, decryption error, a missing general or proxy
				// section) is only logged at Info level and falls through to the default.
				snapinLog.Info($"New configuration failed to read: {e}");
			}

			return new ProxySettings();
		}

		/// <summary>
		/// Writes the file only when the new proxy differs from the current one under
		/// ProxySettings' != operator. Settings must already hold a GeneralSettings entry.
		/// </summary>
		void ISettingsController.UpdateProxy(ProxySettings proxySettings)
		{
			if (this.Settings.GetSettings<GeneralSettings>().Proxy != proxySettings)
			{
				this.Settings.GetSettings<GeneralSettings>().Proxy = proxySettings;
				this.SaveLocalSettings(customTypes);
			}
		}

		void ISettingsController.Save()
		{
			this.SaveLocalSettings(custom: customTypes);
		}

		void ISettingsController.Save(Type[] custom)
		{
			this.SaveLocalSettings(custom: custom);
		}

		/// <summary>
		/// The callback runs only after the write succeeds; a failed write is logged, not thrown,
		/// and the callback is skipped.
		/// </summary>
		void ISettingsController.Save(Action onCompletedCallback)
		{
			if (onCompletedCallback == null)
			{
				throw new ArgumentNullException($"{nameof(ISettingsController.Save)} - Argument: {nameof(onCompletedCallback)}");
			}

			if (this.SaveLocalSettings(custom: customTypes))
			{
				onCompletedCallback();
			}
		}

		void ISettingsController.Save(Type[] custom, Action onCompletedCallback)
		{
			if (onCompletedCallback == null)
			{
				throw new ArgumentNullException($"{nameof(ISettingsController.Save)} - Argument: {nameof(onCompletedCallback)}");
			}

			if (this.SaveLocalSettings(custom: custom))
			{
				onCompletedCallback();
			}
		}

		/// <summary>
		/// Replaces Settings with a fresh copy of the snapshot, so the snapshot itself is never
		/// handed out for editing.
		/// </summary>
		void ISettingsController.Reset()
		{
			if (((ISettingsController)this).HasChanged())
			{
				this.Settings = new UserSettings(this.localSettings);
			}
		}
		
		/// <summary>
		/// Runs only when Path is missing and Local_Settings exists. Each password is decrypted
		/// with the 128-bit static-vector cipher and protected again in memory for the current
		/// user. The whole object is then written as encrypted JSON to Path. Since Path then
		/// exists, this never runs twice, and Local_Settings is left on disk.
		/// </summary>
		private void MigrateSettingToJson()
		{
			var alternativePath = this.parameters.Path.Replace("UserSettings", "Local_Settings");
			if (File.Exists(this.parameters.Path) == false && File.Exists(alternativePath))
			{
				var userSettings = DataShield.Instance.DeserializeFile<UserSettings>(
					path: alternativePath,
					key: HardwareIdentifier.Instance.HardwareVector,
					additionalTypes: new[] { typeof(GeneralSettings), typeof(CatalogSettings) });
				
				// Only entries that are CatalogSettings carry login passwords.
				foreach (var settings in userSettings.Collection)
				{
					if (settings is not CatalogSettings catalogSettings)
						continue;
					
					foreach (var loginData in catalogSettings.SavedLoginCredentials)
					foreach (var loginCredential in loginData.Credentials)
						loginCredential.Password = ProtectionService.EncryptInMemoryData(
							StringCipher.Decrypt(loginCredential.Password, DataShield.Instance.GetStaticVector(), 128),
							optionalEntropy: null,
							DataProtectionScope.CurrentUser);

					//Encrypt Password
					catalogSettings.Password = ProtectionService.EncryptInMemoryData(
						StringCipher.Decrypt(catalogSettings.Password, DataShield.Instance.GetStaticVector(), 128),
						optionalEntropy: null,
						DataProtectionScope.CurrentUser);
				}
				
				// The proxy password goes through the same conversion.
				var generalSettings = userSettings.GetSettings<GeneralSettings>();

				generalSettings.Proxy.MILATIAWebProxy.ProxyPassword = ProtectionService.EncryptInMemoryData(
					StringCipher.Decrypt(generalSettings.Proxy.MILATIAWebProxy.ProxyPassword, DataShield.Instance.GetStaticVector(), 128),
					optionalEntropy: null,
					DataProtectionScope.CurrentUser);

				ProtectionService.EncryptDataInFile(
					JsonConvert.SerializeObject(
						userSettings,
						new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
					this.parameters.Path,
					DataProtectionScope.CurrentUser);
			}
		}

		/// <summary>
		/// Re-encrypts passwords in the LocalSettings file beside Path from the 256-bit to the
		/// 128-bit static-vector cipher and writes them to Local_Settings beside it, where
		/// MigrateSettingToJson picks them up. This runs only when neither Path nor Local_Settings
		/// exists.
		/// </summary>
		private void MigrateOld256Setting()
		{
			// Replace swaps every occurrence of "UserSettings" in the full path; e.g.
			// C:\Data\UserSettings gives C:\Data\LocalSettings and C:\Data\Local_Settings.
			var replaced = this.parameters.Path.Replace("UserSettings", "LocalSettings");
			var migrationPath = this.parameters.Path.Replace("UserSettings", "Local_Settings");
			if (File.Exists(this.parameters.Path) == false && File.Exists(migrationPath) == false && File.Exists(replaced))
			{
				var userSettings = DataShield.Instance.DeserializeFile<UserSettings>(
					path: replaced,
					key: HardwareIdentifier.Instance.HardwareVector,
					additionalTypes: customTypes);
				foreach (var settings in userSettings.Collection)
				{
					if (settings is not CatalogSettings catalogSettings)
						continue;

					// Every credential of every saved login is decrypted with key size 256 and
					// encrypted again with key size 128, using the same static vector.
					foreach (var loginData in catalogSettings.SavedLoginCredentials)
					foreach (var loginCredential in loginData.Credentials)
						loginCredential.Password = StringCipher.Encrypt(
							StringCipher.Decrypt(loginCredential.Password, DataShield.Instance.GetStaticVector(), 256),
							DataShield.Instance.GetStaticVector(), 128);
				
					//Encrypt Password
					catalogSettings.Password = StringCipher.Encrypt(
						StringCipher.Decrypt(catalogSettings.Password, DataShield.Instance.GetStaticVector(), 256),
						DataShield.Instance.GetStaticVector(), 128);
				}

				var generalSettings = userSettings.GetSettings<GeneralSettings>();

				generalSettings.Proxy.MILATIAWebProxy.ProxyPassword = StringCipher.Encrypt(
					StringCipher.Decrypt(generalSettings.Proxy.MILATIAWebProxy.ProxyPassword,
						DataShield.Instance.GetStaticVector(), 256),
					DataShield.Instance.GetStaticVector(), 128);

				// The file is still written in the binary hardware-keyed form;
				// MigrateSettingToJson turns it into JSON later in the same Load.
				DataShield.Instance.SerializedFile(
					path: migrationPath,
					key: HardwareIdentifier.Instance.HardwareVector,
					instance: userSettings,
					additionalTypes: customTypes);
			}
		}

		/// <summary>
		/// TypeNameHandling.Auto writes type names where the runtime type differs from the declared
		/// one, so derived SettingsBase entries come back as their own types on Load. The snapshot
		/// is refreshed only after the write succeeds. On failure it keeps its old value, so
		/// HasChanged goes on reporting the unsaved edits.
		/// </summary>
		private bool SaveLocalSettings(Type[] custom = null)
		{
			try
			{
				ProtectionService.EncryptDataInFile(
					JsonConvert.SerializeObject(this.Settings, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
					this.parameters.Path,
					DataProtectionScope.CurrentUser);

				// Save as a new instance for comparing purposes.
				this.localSettings = new UserSettings(this.Settings);

				return true;
			}
			catch (Exception exception)
			{
				this.parameters.DiskLogger.Error(exception);
			}

			return false;
		}

		private void ValidateLoadedSettings()
		{
			// A null Settings means Load failed or found nothing, so defaults are built from
			// scratch.
			var loadDefault = this.Settings == null;

			if (loadDefault)
			{
				this.Settings = new UserSettings();
				var general = new GeneralSettings();

				// Handle previous proxysettings
				if (File.Exists(this.parameters.ProxyPath))
				{
					var proxyData = DataShield.Instance.DeserializeFile<NextShellMILATIAProxyData>(
						path: this.parameters.ProxyPath,
						key: HardwareIdentifier.Instance.HardwareVector);
					
					if (proxyData.AuthenticationType == EAuthenticationOption.Windows)
						proxyData.AuthenticationType = EAuthenticationOption.None;

					general.Proxy = new ProxySettings(proxyData);

					// The proxy file is deleted after import, so its data is used only once.
					File.Delete(this.parameters.ProxyPath);
				}

				// General settings go first, since the non-default branch keeps exactly the first
				// entry as the general one.
				this.Settings.Collection.Add(general);

				if (this.parameters.Configs != null)
				{
					foreach (var config in this.parameters.Configs)
					{
						this.Settings.Collection.Add(CreateSettings(config));
					}
				}
			}
			else
			{
				// Keeps the first entry, then for each configuration in order reuses the stored
				// entry with the same Id or creates a new one. Stored entries without a matching
				// configuration are dropped. Example: stored [General, A, C] with configs [A, B]
				// gives [General, A, new B].
				var newList = new List<SettingsBase>(((ISettingsController)this).GetSettings().Take(count: 1));

				if (this.parameters.Configs != null)
				{
					foreach (var config in this.parameters.Configs)
					{
						var skip = true;

						foreach (var settings in ((ISettingsController)this).GetSettings().Skip(count: 1))
						{
							// Each configuration must be castable to NextShellConfiguration here.
							if (settings.Id == ((NextShellConfiguration)config).Id)
							{
								skip = false;
								newList.Add(item: settings);
								break;
							}
						}

						if (skip)
						{
							newList.Add(CreateSettings(config));
						}
					}
				}

				this.Settings.Collection = newList;
			}

			// Taking the snapshot here makes HasChanged false right after Load.
			this.localSettings = new UserSettings(this.Settings);
		}

		/// <summary>
		/// A null config gives an empty CatalogSettings. IsRedesign picks the entry type, and the
		/// first Urls pair's Value becomes the selected system URL.
		/// </summary>
		private SettingsBase CreateSettings(INextShellConfiguration config)
		{
			if (config == null)
			{
				return new CatalogSettings();
			}

			if (config.IsRedesign == false)
			{
				return new CatalogSettings
				{
					Id = ((ShellConfiguration)config).Id,
					SelectedSystemUrl = config.Urls.FirstOrDefault().Value,
				};
			}

			return new RedesignCatalogSettings
			{
				Id = ((ShellConfiguration)config).Id,
				SelectedSystemUrl = config.Urls.FirstOrDefault().Value,
			};
		}

		bool ISettingsController.HasChanged()
		{
			return this.localSettings != this.Settings;
		}

		/// <summary>
		/// Returns true at the first mandatory difference: a changed proxy, clear-cache switched
		/// on, or a changed catalogue entry. Switching clear-cache off does not count.
		/// </summary>
		bool ISettingsController.HasMandatoryChanges()
		{
			var oldGeneralSettings = this.localSettings.GetSettings<GeneralSettings>();
			var newGeneralSettings = this.Settings.GetSettings<GeneralSettings>();

			// check proxy settings for mandatory change
			if (oldGeneralSettings.Proxy != newGeneralSettings.Proxy)
			{
				return true;
			}

			//check change of setting - clear cache
			if (newGeneralSettings.IsClearCacheEnabled && !oldGeneralSettings.IsClearCacheEnabled)
			{
				return true;
			}

			// check catalog settings for mandatory change
			foreach (CatalogSettings catalogSettings in this.localSettings.Collection.Where(c => (c.GetType() == typeof(CatalogSettings)) || (c.GetType() == typeof(RedesignCatalogSettings))))
			{
				var newCatalogSettings = (CatalogSettings)this.Settings.GetSettings(catalogSettings.Id);

				if (this.HasCatalogSettingsMandatoryChanges(oldCatalogSettings: catalogSettings, newCatalogSettings: newCatalogSettings))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Lazy: Settings.Collection is read when the sequence is enumerated, not when it is
		/// requested.
		/// </summary>
		IEnumerable<SettingsBase> ISettingsController.GetSettings()
		{
			foreach (var settings in this.Settings.Collection)
			{
				yield return settings;
			}
		}

		private bool HasCatalogSettingsMandatoryChanges(CatalogSettings oldCatalogSettings, CatalogSettings newCatalogSettings)
		{
			// Passwords are compared after decryption, because two encrypted forms of the same
			// password need not be equal.
			if (ProtectionService.DecryptInMemoryData(oldCatalogSettings.Password, null, DataProtectionScope.CurrentUser) != ProtectionService.DecryptInMemoryData(newCatalogSettings.Password, null, DataProtectionScope.CurrentUser))
			{
				return true;
			}

			if (oldCatalogSettings.User != newCatalogSettings.User)
			{
				return true;
			}

			if (oldCatalogSettings.SelectedSystemUrl != newCatalogSettings.SelectedSystemUrl)
			{
				return true;
			}

			// Customer number and trader id count only when the catalogue has them; the snapshot
			// copies no such runtime flag, so they are read from the current settings.
			if (newCatalogSettings.HasCustomerNumber && (oldCatalogSettings.CustomerNumber != newCatalogSettings.CustomerNumber))
			{
				return true;
			}

			if (newCatalogSettings.HasTraderId && (oldCatalogSettings.TraderId != newCatalogSettings.TraderId))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the constructor, this does not create the settings folder.
		/// </summary>
		public void SetParameters(SettingsControllerParameters parameters)
		{
			this.parameters = parameters;
		}

		/// <summary>
		/// Each new entry is compared with the old entry of the same Id, when that one has a DMS.
		/// </summary>
		IEnumerable<CatalogSettings> ISettingsController.GetChangedDmsCatalogSettings()
		{
			// Only exact CatalogSettings entries with a non-empty SelectedDms are checked. An
			// entry whose Id is missing from the snapshot is never returned.
			var newCatalogSettingsToCheck = this.Settings.Collection.Where(c => (c.GetType() == typeof(CatalogSettings)) && (string.IsNullOrEmpty(((CatalogSettings)c).SelectedDms) == false));

			if (newCatalogSettingsToCheck.Any())
			{
				foreach (var newCatalogSettings in newCatalogSettingsToCheck)
				{
					var oldCatalogSettingsToCheck = this.localSettings.Collection.Where(c => (c.GetType() == typeof(CatalogSettings)) && (string.IsNullOrEmpty(((CatalogSettings)c).SelectedDms) == false) && (c.Id == newCatalogSettings.Id));

					foreach (var oldCatalogSettings in oldCatalogSettingsToCheck)
					{
						if (((CatalogSettings)newCatalogSettings).SelectedDms != ((CatalogSettings)oldCatalogSettings).SelectedDms)
						{
							yield return (CatalogSettings)newCatalogSettings;
						}
					}
				}
			}
		}
		#endregion	
	}
}
