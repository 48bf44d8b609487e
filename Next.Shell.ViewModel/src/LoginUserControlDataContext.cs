/*
 * Drives an embedded login form for one catalog system. It loads the catalog's saved settings into
 * the base class, offers system addresses and, when none is stored yet, a DMS choice, and
 * validates input before logging in. A successful login stores the returned URL on the catalog,
 * logs shell metadata and notifies listeners through RaiseHandleLoginLogout, then records the
 * chosen DMS to the elastic logger. The address, auto-login and DMS setters write straight into
 * the shared settings object, and a failed DMS log clears the stored choice and saves again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MILATIA.WPF.Command;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Service;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Logging;
using Next.Shell.Common.Settings.Models;
using Next.Shell.Common.Translations;
using Next.Shell.ViewModel.Parameters;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.Events;
using MILATIA.WPF.Interfaces.Service;
using Next.Shell.WebClient;
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.ViewModel
{
    public class LoginUserControlDataContext : CatalogSettingsDataContextBase
    {
        private readonly CatalogSystemParameters parameters;
        private readonly INextShellConfiguration catalogConfig;

        private KeyValuePair<string, string> selectedDms;
        private string systemAddress;

        private bool showLoading;
        private bool hasLoginFailed;
        private bool isDmsVisible;
        private bool isAutoLoginEnabled;

        /// <summary>
        /// Settings are looked up by the catalog configuration's Id; the as-cast yields null
        /// instead of throwing when the stored object is not CatalogSettings.
        /// </summary>
        public LoginUserControlDataContext(CatalogSystemParameters catalogSystemParameters)
            : base(catalogSystemParameters.CatalogSystem.SettingsController.Settings.GetSettings(((ShellConfiguration)catalogSystemParameters.CatalogSystem.Config).Id) as CatalogSettings)
        {
            parameters = catalogSystemParameters;
            catalogConfig = parameters.CatalogSystem.Config;

            SystemUrl = catalogConfig.Urls.ToLocalizedDictionary(LanguageManager.Instance);
            // With system selection hidden, the first configured URL is used, and First throws on
            // an empty URL list. The field is written directly, so the setter's side effects
            // (storing the choice, updating the service controller) do not run here.
            systemAddress = IsSystemVisible ? Settings.SelectedSystemUrl : SystemUrl.First().Value;
            isAutoLoginEnabled = Settings.IsAutoLoginEnabled;

            LoginCommand = new RelayCommand(ExecuteLoginCommand);

            // A null DMS dictionary makes the lifted comparison false, which hides DMS selection;
            // a stored non-empty DMS key hides it too, while a null or empty stored value with at
            // least one configured DMS shows it.
            IsDmsVisible = catalogConfig.DmsSystems?.Count > 0 && string.IsNullOrEmpty(Settings.SelectedDms);

            // Without DMS selection no error handler is attached and Dms stays null.
            if (!IsDmsVisible)
            {
                return;
            }

            ErrorOccured += CatalogSettingsBase_ErrorOccured;

            Dms = catalogConfig.DmsSystems;
            // The last entry keeps its key but its display text is replaced by translation 61.
            Dms[Dms.Last().Key] = LanguageManager.Instance.GetTranslation(61);
        }

        #region Properties

        public IDictionary<string, string> SystemUrl { get; }

        public IDictionary<string, string> Dms { get; set; }

        public RelayCommand LoginCommand { get; }

        public bool IsSystemVisible => parameters.Arguments.IsSystemsEnabled;

        public bool HasCustomerNumber => parameters.CatalogSystem.Config.HasCustomerNumber;

        public bool HasTraderId => parameters.CatalogSystem.Config.HasTraderId;

        public string SystemAddress
        {
            get => systemAddress;
            set
            {
                // Side effects run only when SetPropertySafe reports a real change, so binding the
                // same address again does not re-target the service controller.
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
                    // Only the key goes into the settings; the display value is what
                    // LogDmsSystemAsync later sends.
                    Settings.SelectedDms = value.Key;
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
        /// Removing a handler that was never added has no effect on a C# event, so this also holds
        /// when DMS selection was hidden.
        /// </summary>
        protected override void OnDisposeManaged()
        {
            ErrorOccured -= CatalogSettingsBase_ErrorOccured;

            base.OnDisposeManaged();
        }

        private async void ExecuteLoginCommand()
        {
            // Old failure state is cleared first so the view drops the previous error before the
            // new attempt is checked.
            HasLoginFailed = false;
            ErrorMessage = string.Empty;

            if (!IsLoginAttemptValid())
            {
                return;
            }

            await DoLoginAsync();
        }

        private bool IsLoginAttemptValid()
        {
            // When DMS selection is shown and SelectedDms.HasValue() is false, the attempt fails
            // before the credentials are looked at.
            if (IsDmsVisible && !SelectedDms.HasValue())
            {
                ErrorMessage = LanguageManager.Instance.GetTranslation(63);
                HasLoginFailed = true;

                return false;
            }

            // The base class check sets both the failure flag and the return value in one step.
            HasLoginFailed = !AreCredentialsValid();
            return !HasLoginFailed;
        }

        private async Task DoLoginAsync()
        {
            var catalog = parameters.CatalogSystem;
            try
            {
                ShowLoading = true;

                // Local credential saving runs before the settings controller is saved, and the
                // save happens unconditionally.
                SaveCredentialsToLocalSettings();
                catalog.SettingsController.Save();

                // Re-targets the service controller at the current address, which is needed
                // because the constructor set the address without going through the setter.
                parameters.CatalogSystem.UpdateServiceController(SystemAddress);

                var loginUrl = await catalog.ServiceController.LoginAsync(Username, Password, CustomerNumber, TraderId);

                // Metadata is logged only for a non-empty login URL, and its failures are logged
                // locally without failing the login. If ServiceController does not implement
                // ILogController, the as-cast gives null and the resulting NullReferenceException
                // is caught by the inner handler.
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

                // The URL is stored whatever its value, before listeners are notified.
                catalog.LoginUrl = loginUrl;

                catalog.RaiseHandleLoginLogout();

                // The DMS is logged only after notification, and only when the selection was shown
                // and filled.
                if (IsDmsVisible && SelectedDms.HasValue())
                {
                    await LogDmsSystemAsync(catalog.ElasticLogger, catalog.Logger);
                }
            }
            catch (AggregateException errors)
            {
                // The aggregate is flattened so every nested failure reaches both loggers while
                // the user sees one generic message.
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
                // This client exception carries its own user-facing text, which is used instead of
                // the generic translation.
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
                // Runs on success and on every caught failure, so the loading indicator is
                // switched off either way.
                ShowLoading = false;
            }
        }

        private void CatalogSettingsBase_ErrorOccured(object sender, GenericEventArgs<string> e)
        {
            // Each ErrorOccured event opens a message dialog showing the event's string, parented
            // to this view.
            var messageWindowViewModel = new MessageWindowViewModel(e.Value, true);

            ServiceManager.GetService<IViewService>().OpenDialogInParent(messageWindowViewModel, this);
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

                // The continuation runs whatever the outcome of LogAsync. Awaiting it does not
                // rethrow a LogAsync fault, so a failed elastic log only triggers the fallback
                // below.
                await elasticLogger.LogAsync(log)
                    .ContinueWith(t =>
                    {
                        if (!t.IsFaulted)
                        {
                            return;
                        }

                        catalogLogger.Warning("Elastic log failed for catalog: " + log.CatalogId);
                        // Clearing the stored DMS and saving means the next instance finds no
                        // stored DMS and asks for the selection again.
                        Settings.SelectedDms = null;
                        parameters.CatalogSystem.SettingsController.Save();
                    });
            }
            catch (Exception e)
            {
                // Catches failures in building the log, a synchronous throw from LogAsync, or a
                // throwing Save inside the continuation, so DMS logging does not turn a successful
                // login into a failure.
                catalogLogger.Error(e);
            }
        }
    }
}
