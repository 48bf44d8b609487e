/*
 * Backs a catalog login settings view. It keeps the username, password and either a customer
 * number or a trader id in sync with a CatalogSettings object, and offers saved logins to pick
 * from. The constructor loads saved logins once into a dictionary keyed by customer number or by
 * trader id, depending on Settings.HasTraderId, and builds a set of all saved usernames from it.
 * Changing one field narrows the pick lists for the others and fills in a stored password when the
 * username and key match a saved entry. SaveCredentialsToLocalSettings writes the current login
 * back and rebuilds Settings.SavedLoginCredentials, and the delete commands remove entries and
 * reset the dependent fields.
 */
using MILATIA.WPF.Command;
using Next.Shell.Common.Settings.Data.Login;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TM.NutShell.Common.Events;
using MILATIA.WPF.Common.MVVM;
using System;
using MILATIA.WPF.Common;
using Next.Shell.Common.Translations;

namespace Next.Shell.Common.Settings.Models
{
	public class CatalogSettingsDataContextBase : ViewModelBase, ISettings, IDisposable
	{
		/// <summary>
		/// Raised only when deleting a saved user finds no credential list for the current key; the
		/// argument carries the translated ErrorMessage.
		/// </summary>
		public event EventHandler<GenericEventArgs<string>> ErrorOccured;

		#region Properties

		private string username;
		private string password;
		private string customerNumber;
		private int? traderId;
		private string errorMessage;
		private ObservableCollection<string> savedUsers;
		private ObservableCollection<string> savedCustomerNumbers;
		private ObservableCollection<int?> savedTraderIds;

		public RelayCommand<string> DeleteSavedUserCommand { get; protected set; }
		public RelayCommand<string> DeleteSavedCustomerCommand { get; protected set; }
		public RelayCommand<int> DeleteSavedTraderIdCommand { get; set; }

		public string Username
		{
			get
			{
				return username;
			}
			set
			{
				// The cascade runs only when SetPropertySafe reports a change. An emptied username
				// restores the full key pick list for the active mode. A non-empty one narrows
				// that list to keys holding the username, then tries to fill in its stored
				// password. Example: customer "100" has users u1 and u2, and "200" has u2;
				// entering u1 leaves SavedCustomerNumbers as just "100".
				if (SetPropertySafe(ref username, value))
				{
					Settings.User = value;
					if (String.IsNullOrEmpty(username))
					{
						if (Settings.HasTraderId)
						{
							SavedTraderIds = new ObservableCollection<int?>(SavedTraderCredentials.Keys);
						}
						else
						{
							SavedCustomerNumbers = new ObservableCollection<string>(SavedCustomerCredentials.Keys);
							// Only the customer-mode branch clears the password here; the
							// trader-mode branch leaves it as it is.
							Password = string.Empty;
						}

					}
					else
					{
						if (Settings.HasTraderId)
						{
							FilterTraderIds();
						}
						else
						{
							var availableCustomerList = new List<string>();
							foreach (var customer in SavedCustomerCredentials)
							{
								if (customer.Value.Any(c => c.Username == username))
								{
									availableCustomerList.Add(customer.Key);
								}
							}

							SavedCustomerNumbers = new ObservableCollection<string>(availableCustomerList);
						}

						CheckSavedPassword();
					}
				}
			}
		}

		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				if (SetPropertySafe(ref password, value))
				{
					Settings.Password = value;
				}
			}
		}

		public string CustomerNumber
		{
			get
			{
				return customerNumber;
			}
			set
			{
				if (SetPropertySafe(ref customerNumber, value))
				{
					Settings.CustomerNumber = value;
					// Emptying the customer number shows every saved user again. Otherwise only
					// the users saved under that number are shown, or an empty list when the
					// number is unknown. In trader mode SavedCustomerCredentials is null, so the
					// null-conditional lookup yields false and the list ends up empty.
					if (String.IsNullOrEmpty(customerNumber) && AllSavedUser != null)
					{
						SavedUsers = new ObservableCollection<string>(AllSavedUser);
					}
					else
					{
						List<LoginCredential> customerCreds = null;
						if (SavedCustomerCredentials?.TryGetValue(customerNumber, out customerCreds) ?? false)
						{
							SavedUsers = new ObservableCollection<string>(customerCreds.Select(c => c.Username));
							CheckSavedPassword();
						}
						else
						{
							SavedUsers = new ObservableCollection<string>();
						}
					}
				}
			}
		}

		public int? TraderId
		{
			get
			{
				return traderId;
			}
			set
			{
				if (SetPropertySafe(ref traderId, value))
				{
					Settings.TraderId = value;
					// Same cascade as CustomerNumber, but keyed by trader id; a null id shows all
					// saved users.
					if (!TraderId.HasValue && AllSavedUser != null)
					{
						SavedUsers = new ObservableCollection<string>(AllSavedUser);
					}
					else
					{
						List<LoginCredential> traderCreds = null;
						if (SavedTraderCredentials?.TryGetValue(traderId, out traderCreds) ?? false)
						{
							SavedUsers = new ObservableCollection<string>(traderCreds.Select(c => c.Username));
							CheckSavedPassword();
						}
						else
						{
							SavedUsers = new ObservableCollection<string>();
						}
					}
				}
			}
		}

		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
			set
			{
				SetPropertySafe(ref errorMessage, value);
			}
		}

		/// <summary>
		/// Id, DisplayLabelId and HeaderLabel pass straight through to Settings and raise no change
		/// notification.
		/// </summary>
		public string Id
		{
			get
			{
				return Settings.Id;
			}
			set
			{
				Settings.Id = value;
			}
		}

		public int DisplayLabelId
		{
			get
			{
				return Settings.DisplayLabelId;
			}
			set
			{
				Settings.DisplayLabelId = value;
			}
		}

		public string HeaderLabel
		{
			get
			{
				return Settings.HeaderLabel;
			}
			set
			{
				Settings.HeaderLabel = value;
			}
		}

		public ObservableCollection<string> SavedCustomerNumbers
		{
			get
			{
				return savedCustomerNumbers;
			}
			set
			{
				SetPropertySafe(ref savedCustomerNumbers, value);
			}
		}

		public ObservableCollection<int?> SavedTraderIds
		{
			get
			{
				return savedTraderIds;
			}
			set
			{
				SetPropertySafe(ref savedTraderIds, value);
			}
		}

		public ObservableCollection<string> SavedUsers
		{
			get
			{
				return savedUsers;
			}
			set
			{
				SetPropertySafe(ref savedUsers, value);
			}
		}

		/// <summary>
		/// Only one of the two credential dictionaries is created, chosen by Settings.HasTraderId;
		/// the other stays null, so code must branch on that flag before touching either. Their
		/// list values are the same List objects held in Settings.SavedLoginCredentials, so adding
		/// to or removing from a list here also changes the settings data.
		/// </summary>
		protected HashSet<string> AllSavedUser { get; set; }
		protected Dictionary<string, List<LoginCredential>> SavedCustomerCredentials { get; set; }
		protected Dictionary<int?, List<LoginCredential>> SavedTraderCredentials { get; set; }

		#endregion

		#region C'Tor

		public CatalogSettingsDataContextBase(CatalogSettings settingsBase)
		{
			Settings = settingsBase;
			SavedTraderIds = new ObservableCollection<int?>();
			SavedCustomerNumbers = new ObservableCollection<string>();
			SavedUsers = new ObservableCollection<string>();

			DeleteSavedUserCommand = new RelayCommand<string>(ExecuteDeleteSavedUserCommand);
			DeleteSavedCustomerCommand = new RelayCommand<string>(ExecuteDeleteSavedCustomerCommand);
			DeleteSavedTraderIdCommand = new RelayCommand<int>(ExecuteDeleteSavedTraderIdCommand);

			// Keys must be unique, because ToDictionary throws if two saved entries share a
			// customer number or trader id. A null saved list gives an empty dictionary.
			if (Settings.HasTraderId)
			{
				SavedTraderCredentials = Settings.SavedLoginCredentials?.ToDictionary(x => x.TraderId, y => y.Credentials) ?? new Dictionary<int?, List<LoginCredential>>();
			}
			else
			{
				SavedCustomerCredentials = Settings.SavedLoginCredentials?.ToDictionary(x => x.CustomerNr, y => y.Credentials) ?? new Dictionary<string, List<LoginCredential>>();
			}

			// The dictionaries and AllSavedUser must exist before the assignments below, because
			// those setters read them to fill the pick lists.
			InitAllUsers();

			// Assigning through the setters runs the same cascade as a user edit. Username goes
			// last so that CheckSavedPassword already sees the key set.
			CustomerNumber = Settings.CustomerNumber ?? string.Empty;
			TraderId = Settings.TraderId;
			Username = Settings.User;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Nothing is stored without a username. In the first case, no list exists for the key yet,
		/// so one is created and the key is added to its pick list. In the second, the list lacks
		/// this username, so a new entry is added. In the third, the existing entry only has its
		/// password replaced. Each case then rebuilds Settings.SavedLoginCredentials from the whole
		/// dictionary.
		/// </summary>
		public void SaveCredentialsToLocalSettings()
		{
			List<LoginCredential> creds = null;

			if (String.IsNullOrEmpty(username))
			{
				return;
			}

			// Normalising null to empty keeps the customer key non-null, since Dictionary rejects
			// null keys. The assignment goes through the setter, so it also refreshes SavedUsers.
			CustomerNumber = CustomerNumber ?? string.Empty;

			if (Settings.HasTraderId)
			{
				SavedTraderCredentials.TryGetValue(TraderId, out creds);
			}
			else
			{
				SavedCustomerCredentials.TryGetValue(CustomerNumber, out creds);
			}

			if (creds == null)
			{
				if (Settings.HasTraderId)
				{
					SavedTraderCredentials[TraderId] = new List<LoginCredential>
					{
						new LoginCredential
						{
							Username = Username,
							Password = Password
						}
					};

					SavedTraderIds.Add(TraderId);
				}
				else
				{
					SavedCustomerCredentials[CustomerNumber] = new List<LoginCredential>
					{
						new LoginCredential
						{
							Username = Username,
							Password = Password
						}
					};

					SavedCustomerNumbers.Add(CustomerNumber);
				}

				SavedUsers.Add(Username);
				AllSavedUser.Add(Username);
				Settings.SavedLoginCredentials = Settings.HasTraderId
					? SavedTraderCredentials.Select(p => new LoginData
					{
						TraderId = p.Key,
						Credentials = p.Value
					}).ToList()
					: SavedCustomerCredentials.Select(p => new LoginData
					{
						CustomerNr = p.Key,
						Credentials = p.Value
					}).ToList();
			}
			else
			{
				// Usernames match by exact, case-sensitive string comparison.
				LoginCredential login = creds.FirstOrDefault(l => l.Username == Username);

				if (login == null)
				{
					creds.Add(new LoginCredential
					{
						Username = Username,
						Password = Password
					});

					SavedUsers.Add(Username);
					AllSavedUser.Add(Username);
					Settings.SavedLoginCredentials = Settings.HasTraderId
						? SavedTraderCredentials.Select(p => new LoginData
						{
							TraderId = p.Key,
							Credentials = p.Value
						}).ToList()
						: SavedCustomerCredentials.Select(p => new LoginData
						{
							CustomerNr = p.Key,
							Credentials = p.Value
						}).ToList();
				}
				else
				{
					login.Password = Password;
					Settings.SavedLoginCredentials = Settings.HasTraderId
						? SavedTraderCredentials.Select(p => new LoginData
						{
							TraderId = p.Key,
							Credentials = p.Value
						}).ToList()
						: SavedCustomerCredentials.Select(p => new LoginData
						{
							CustomerNr = p.Key,
							Credentials = p.Value
						}).ToList();
				}
			}
		}

		/// <summary>
		/// A trader id of 0 counts as missing, the same as null. On failure ErrorMessage receives a
		/// translated text and false is returned; on success ErrorMessage is left unchanged.
		/// </summary>
		public bool AreCredentialsValid()
		{
			if (String.IsNullOrWhiteSpace(Username)
				|| string.IsNullOrWhiteSpace(Password)
				|| (Settings.HasCustomerNumber && string.IsNullOrWhiteSpace(CustomerNumber))
				|| (Settings.HasTraderId && (!TraderId.HasValue || (TraderId.HasValue && TraderId.Value == 0))))
			{
				ErrorMessage = LanguageManager.Instance.GetTranslation(58);
				return false;
			}

			return true;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns early until the username and the active key are set. Otherwise Password becomes
		/// the stored password for that username under that key, or null when none is saved, which
		/// also clears anything typed before. Example: key "100" holds u1 with a stored password;
		/// choosing u1 fills it in, and choosing u3 sets null.
		/// </summary>
		private void CheckSavedPassword()
		{
			if (String.IsNullOrEmpty(Username)
				|| (Settings.HasCustomerNumber && String.IsNullOrEmpty(CustomerNumber))
				|| (Settings.HasTraderId && !TraderId.HasValue))
			{
				return;
			}

			List<LoginCredential> creds;
			if (Settings.HasTraderId)
			{
				SavedTraderCredentials.TryGetValue(TraderId, out creds);
				Password = creds != null
								? creds.FirstOrDefault(c => c.Username == Username)?.Password
								: null;
			}
			else
			{
				SavedCustomerCredentials.TryGetValue(CustomerNumber, out creds);
				Password = creds != null
								? creds.FirstOrDefault(c => c.Username == Username)?.Password
								: null;
			}
		}

		/// <summary>
		/// Keeps only the trader ids whose credential list contains the current username; it reads
		/// the field, so the value just assigned is used.
		/// </summary>
		private void FilterTraderIds()
		{
			var availableTraderIds = new List<int?>();

			foreach (var item in SavedTraderCredentials)
			{
				if (item.Value.Any(c => c.Username == username))
				{
					availableTraderIds.Add(item.Key);
				}
			}

			SavedTraderIds = new ObservableCollection<int?>(availableTraderIds);
		}

		/// <summary>
		/// Rebuilds the set from scratch from the active dictionary. The HashSet reduces a username
		/// saved under several keys to one entry.
		/// </summary>
		private void InitAllUsers()
		{
			AllSavedUser = new HashSet<string>();
			var dict = Settings.HasTraderId ? SavedTraderCredentials.Values.ToList() : SavedCustomerCredentials.Values.ToList();
			foreach (var credList in dict)
			{
				foreach (var c in credList)
				{
					AllSavedUser.Add(c.Username);
				}
			}
		}

		/// <summary>
		/// Removes the first credential with that username under the current key and drops the name
		/// from both user lists. If there is no list for the key, or no trader id in trader mode,
		/// ErrorMessage is set to a mode-specific translation and ErrorOccured is raised instead.
		/// </summary>
		private void ExecuteDeleteSavedUserCommand(string user)
		{
			if (string.IsNullOrEmpty(user))
			{
				return;
			}


			List<LoginCredential> creds = null;
			if (Settings.HasTraderId ? (traderId.HasValue && SavedTraderCredentials.TryGetValue(traderId, out creds)) : SavedCustomerCredentials.TryGetValue(CustomerNumber, out creds))
			{
				creds.Remove(creds.FirstOrDefault(c => c.Username == user));
				SavedUsers.Remove(user);
				AllSavedUser.Remove(user);
			}
			else
			{
				ErrorMessage = LanguageManager.Instance.GetTranslation(Settings.HasTraderId ? 115 : 116);
				ErrorOccured?.Invoke(this, new GenericEventArgs<string>(ErrorMessage));
			}


		}

		/// <summary>
		/// Removes the customer from the dictionary and from the settings list. AllSavedUser is
		/// rebuilt before the fields are reset so that the CustomerNumber setter refills SavedUsers
		/// from the fresh set. The pick lists are then replaced outright and the password is
		/// cleared.
		/// </summary>
		private void ExecuteDeleteSavedCustomerCommand(string customer)
		{
			if (string.IsNullOrEmpty(customer))
			{
				return;
			}

			SavedCustomerCredentials.Remove(customer);
			Settings.SavedLoginCredentials?.RemoveAll(loginData => loginData.CustomerNr == customer);
			SavedCustomerNumbers.Remove(customer);
			InitAllUsers();

			CustomerNumber = string.Empty;
			Username = string.Empty;

			SavedUsers = new ObservableCollection<string>(AllSavedUser);
			SavedCustomerNumbers = new ObservableCollection<string>(SavedCustomerCredentials.Keys);

			Password = string.Empty;
		}

		/// <summary>
		/// The int argument is matched against the nullable keys. Resetting TraderId to null shows
		/// all saved users. In trader mode an empty Username only refreshes SavedTraderIds and
		/// keeps the password, hence the explicit clear at the end.
		/// </summary>
		private void ExecuteDeleteSavedTraderIdCommand(int traderId)
		{
			SavedTraderCredentials.Remove(traderId);
			Settings.SavedLoginCredentials?.RemoveAll(loginData => loginData.TraderId == traderId);
			SavedTraderIds.Remove(traderId);
			InitAllUsers();

			TraderId = null;
			Username = string.Empty;

			SavedUsers = new ObservableCollection<string>(AllSavedUser);
			SavedTraderIds = new ObservableCollection<int?>(SavedTraderCredentials.Keys);

			Password = string.Empty;
		}

		#endregion

		#region Interface

		/// <summary>
		/// Assigned only in the constructor; the property setters above write through to it.
		/// </summary>
		public CatalogSettings Settings
		{
			get; private set;
		}

		#endregion
	}
}
