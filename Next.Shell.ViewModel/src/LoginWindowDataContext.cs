/*
 * Runs the standalone login window for one catalog system. It loads the catalog's settings and the
 * general proxy settings, offers system addresses and an optional DMS choice, checks every
 * required field itself, and logs in through the catalog's service controller. On success it
 * stores the login URL, records shell metadata and the DMS choice, then closes the window through
 * the UI dispatcher; on failure it shows a message and the window stays open. Changes made in the
 * proxy dialog lead to the catalog's service controllers being rebuilt, and the close command ends
 * the whole process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MILATIA.WPF.Command;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Logging;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.ViewModel.Parameters;
using TM.NutShell.Common.Core.Commands;
using TM.NutShell.Common.Core.Commands.Types;
using TM.NutShell.Common.Events;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.ViewModel
{
    public class LoginWindowDataContext : CatalogSettingsDataContextBase
    {
        private readonly CatalogSystemParameters parameters;
        private readonly IGeneralSettings generalSettings;
        private readonly INextShellConfiguration catalogConfig;

        private KeyValuePair<string, string> selectedDms;
        private string systemAddress;

        private bool showLoading;
        private bool hasLoginFailed;
        private bool isDmsVisible;
        private bool useProxySettings;
        private bool isAutoLoginEnabled;

        /// <summary>
        /// Settings are keyed by the catalog info's Id as a string; the direct cast throws
        /// InvalidCastException if the stored object is of another type.
        /// </summary>
        public LoginWindowDataContext(CatalogSystemParameters catalogSystemParameters)
            : base((CatalogSettings)catalogSystemParameters.CatalogSystem.SettingsController.Settings.GetSettings(catalogSystemParameters.CatalogSystem.Info.Id.ToString()))
        {
            parameters = catalogSystemParameters;
            catalogConfig = parameters.CatalogSystem.Config;

            SystemUrl = catalogConfig.Urls.ToLocalizedDictionary(LanguageManager.Instance);
            generalSettings = parameters.CatalogSystem.SettingsController.Settings.GetSettings<GeneralSettings>();

            // The field is assigned directly, so loading the proxy flag does not write it back
            // through the setter.
            useProxySettings = generalSettings.Proxy.UseProxy;
            // Example: with system selection disabled and configured URLs A then B, A's value
            // becomes the address; an empty URL list makes First throw.
            systemAddress = IsSystemVisible ? Settings.SelectedSystemUrl : SystemUrl.First().Value;
            isAutoLoginEnabled = Settings.IsAutoLoginEnabled;

            LoginCommand = new RelayCommand(ExecuteLoginCommand);
            OpenProxySettingsCommand = new CommandAsync(ExecuteOpenProxySettingsCommand);
            CloseLoginWindowCommand = new RelayCommand(ExecuteCloseLoginWindowCommand);

            // Shown only when the config lists at least one DMS and no DMS is stored yet; a null
            // DMS map compares as false and hides it.
            IsDmsVisible = catalogConfig.DmsSystems?.Count > 0 && string.IsNullOrEmpty(Settings.SelectedDms);

            if (!IsDmsVisible)
            {
                return;
            }

            ErrorOccured += CatalogSettingsBase_ErrorOccured;

            // Dms stays null whenever the early return above is taken.
            Dms = catalogConfig.DmsSystems;
            // The last key is kept, but its display text is swapped for translation 61.
            Dms[Dms.Last().Key] = LanguageManager.Instance.GetTranslation(61);
        }

        #region Properties

        public IDictionary<string, string> SystemUrl { get; }

        public IDictionary<string, string> Dms { get; set; }

        public RelayCommand LoginCommand { get; }

        public ICommandAsync OpenProxySettingsCommand { get; }

        public RelayCommand CloseLoginWindowCommand { get; }

        public bool IsSystemVisible => parameters.Arguments.IsSystemsEnabled;

        public bool HasCustomerNumber => parameters.CatalogSystem.Config.HasCustomerNumber;

        public bool HasTraderId => parameters.CatalogSystem.Config.HasTraderId;

        public string SystemAddress
        {
            get => systemAddress;
            set
            {
                // The settings are updated and the service controller re-targeted only on a real
                // change of address.
                if (this.SetPropertySafe(ref systemAddress, value, nameof(SystemAddress)))
                {
                    Settings.SelectedSystemUrl = value;
                    parameters.CatalogSystem.UpdateServiceController(value);
                }
            }
        }

        public bool IsAutoLoginEnabled
        {
            get { return isAutoLoginEnabled; }
            set
            {
                if (this.SetPropertySafe(ref isAutoLoginEnabled, value, nameof(IsAutoLoginEnabled)))
                {
                    this.Settings.IsAutoLoginEnabled = value;
                }
            }
        }

        public KeyValuePair<string, string> SelectedDms
        {
            get => selectedDms;
            set
            {
                if (this.SetPropertySafe(ref selectedDms, value, nameof(SelectedDms)))
                {
                    Settings.SelectedDms = value.Key;
                }
            }
        }

        public bool UseProxySettings
        {
            get => useProxySettings;
            set
            {
                // The change goes into the general settings' proxy section, not into the catalog
                // settings held by the base class.
                if (this.SetPropertySafe(ref useProxySettings, value, nameof(UseProxySettings)))
                {
                    generalSettings.Proxy.UseProxy = value;
                }
            }
        }

        public bool ShowLoading
        {
            get => showLoading;
            set => this.SetPropertySafe(ref showLoading, value, nameof(ShowLoading));
        }

        /// <summary>
        /// Gets or sets a value indicating whether [the DMS selection is visible].
        /// </summary>
        /// <value>
        /// <c>true</c> if [it is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDmsVisible
        {
            get => isDmsVisible;
            set => this.SetPropertySafe(ref isDmsVisible, value, nameof(IsDmsVisible));
        }

        public bool HasLoginFailed
        {
            get => hasLoginFailed;
            set => this.SetPropertySafe(ref hasLoginFailed, value, nameof(HasLoginFailed));
        }

        #endregion

        /// <summary>
        /// Unsubscribing is harmless when the constructor returned early and never subscribed.
        /// </summary>
        protected override void OnDisposeManaged()
        {
            ErrorOccured -= CatalogSettingsBase_ErrorOccured;

            base.OnDisposeManaged();
        }

        private async void ExecuteLoginCommand()
        {
            // Previous error state is reset so a stale message is not shown while the new attempt
            // is checked.
            HasLoginFailed = false;
            ErrorMessage = string.Empty;

            if (!IsLoginAttemptValid())
            {
                return;
            }

            await DoLoginAsync();
        }

        private void CatalogSettingsBase_ErrorOccured(object sender, GenericEventArgs<string> e)
        {
            // The event's string is shown in a message dialog parented to this window.
            var messageWindowViewModel = new MessageWindowViewModel(e.Value, true);
            ServiceManager.GetService<IViewService>().OpenDialogInParent(messageWindowViewModel, this);
        }

        /// <summary>
        /// The dialog edits the general proxy section. After the dialog call returns, a change
        /// reported by the settings controller leads to an awaited rebuild of the catalog's service
        /// controllers.
        /// </summary>
        private async Task ExecuteOpenProxySettingsCommand()
        {
            var proxySettingsWindowDataContext = new ProxySettingsDataContext(generalSettings.Proxy, parameters.Logger);
            ServiceManager.GetService<IViewService>().OpenDialogInParent(proxySettingsWindowDataContext, this);

            if (parameters.CatalogSystem.SettingsController.HasChanged())
            {
                await parameters.CatalogSystem.CreateServiceControllersAsync(parameters.CatalogSystem.SettingsController);
            }
        }

        private void ExecuteCloseLoginWindowCommand()
        {
            // Terminates the whole process with exit code 0, not just this window.
            Environment.Exit(0);
        }

        private bool IsLoginAttemptValid()
        {
            // A missing DMS choice is reported before any field check, with its own message.
            if (IsDmsVisible && !SelectedDms.HasValue())
            {
                ErrorMessage = LanguageManager.Instance.GetTranslation(63);
                HasLoginFailed = true;

                return false;
            }

            // Username and password are always required, the customer number only when the config
            // asks for it, and a non-zero trader id only when HasTraderId is set. Example: with
            // HasTraderId true, a TraderId of null or 0 fails with translation 58, and 5 passes.
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password)
                                                    || (HasCustomerNumber && string.IsNullOrWhiteSpace(CustomerNumber))
                                                    || (HasTraderId && (!TraderId.HasValue || (TraderId.HasValue && TraderId.Value == 0))))
            {
                ErrorMessage = LanguageManager.Instance.GetTranslation(58);
                HasLoginFailed = true;

                return false;
            }

            return true;
        }

        private async Task DoLoginAsync()
        {
            var catalog = parameters.CatalogSystem;
            try
            {
                ShowLoading = true;
                // Settings are written only when the controller reports changes, and before the
                // credentials are saved locally.
                if (catalog.SettingsController.HasChanged())
                {
                    catalog.SettingsController.Save();
                }

                SaveCredentialsToLocalSettings();

                // The constructor assigned the address field without the setter, so the controller
                // is pointed at it explicitly before logging in.
                parameters.CatalogSystem.UpdateServiceController(SystemAddress);

                var loginUrl = await catalog.ServiceController.LoginAsync(Username, Password, CustomerNumber, TraderId);

                // Metadata logging is attempted only for a non-empty URL. A failure, including a
                // null from the as-cast when the controller lacks ILogController, is logged and
                // does not fail the login.
                if (!string.IsNullOrEmpty(loginUrl))
                {
                    try
                    {
                        await (catalog.ServiceController as ILogController).LogShellMetaData(catalog.ShellMeta);
                    }
                    catch (Exception e)
                    {
                        catalog.Logger.Error(e);
                    }
                }

                // Stored whatever its value; this window then closes itself instead of raising a
                // login notification.
                catalog.LoginUrl = loginUrl;

                // The DMS record is sent only when the selection was shown and a value is present.
                if (IsDmsVisible && SelectedDms.HasValue())
                {
                    await LogDmsSystemAsync(catalog.ElasticLogger, catalog.Logger);
                }

                // Closing is queued on the UI dispatcher and awaited, so it happens only after
                // login, metadata and DMS logging have finished. An exception from this step is
                // handled like a login failure.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { ServiceManager.GetService<IViewService>().CloseWindow(this); }));
            }
            catch (AggregateException errors)
            {
                // Every nested failure is flattened out and logged to both loggers, while the user
                // sees only the generic translation 54.
                HasLoginFailed = true;
                ErrorMessage = LanguageManager.Instance.GetTranslation(54);

                foreach (Exception flattenError in errors.Flatten().InnerExceptions)
                {
                    catalog.Logger.Error(flattenError);
                    catalog.ElasticLogger.Error(flattenError);
                }
            }
            catch (WebClient.Exceptions.NextClientHttpException nce)
            {
                HasLoginFailed = true;
                // The client exception supplies the user-facing text directly.
                ErrorMessage = nce.UiErrorMessage;
                catalog.Logger.Error(nce);
                catalog.ElasticLogger.Error(nce);
            }
            catch (Exception e)
            {
                HasLoginFailed = true;
                ErrorMessage = LanguageManager.Instance.GetTranslation(54);
                catalog.Logger.Error(e);
                catalog.ElasticLogger.Error(e);
            }
            finally
            {
                // Clears the loading indicator after a successful close as well as after any
                // handled failure.
                ShowLoading = false;
            }
        }

        private async Task LogDmsSystemAsync(TM.NutShell.Common.Logging.ITracer elasticLogger, TM.NutShell.Common.Logging.ITracer catalogLogger)
        {
            try
            {
                var log = new ElasticDmsLog
                {
                    CatalogId = parameters.CatalogSystem.Config.CatalogId.ToString(),
                    CustomerNo = CustomerNumber ?? string.Empty,
                    SelectedDms = SelectedDms.Value,
                    UserName = Username,
                    TimeStamp = DateTime.Now
                };

                // Whether LogAsync succeeds or faults, control passes to the continuation, and the
                // awaited continuation does not rethrow the fault.
                await elasticLogger.LogAsync(log)
                    .ContinueWith(t =>
                    {
                        if (!t.IsFaulted)
                        {
                            return;
                        }

                        catalogLogger.Warning("Elastic log failed for catalog: " + log.CatalogId);
                        // After a failed elastic log the stored DMS is cleared and saved, so the
                        // next login window finds none and shows the DMS selection again.
                        Settings.SelectedDms = null;
                        parameters.CatalogSystem.SettingsController.Save();
                    });
            }
            catch (Exception e)
            {
                // Catches errors in building the record or inside the continuation, such as a
                // failing Save, so a successful login is not reported as failed.
                catalogLogger.Error(e);
            }
        }
    }
}
