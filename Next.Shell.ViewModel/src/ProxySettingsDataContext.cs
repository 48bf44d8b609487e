/*
 * Backs the proxy settings dialog. The constructor copies the stored proxy settings into editable
 * fields and decrypts the password, and the option setters clear fields that no longer apply. Save
 * is enabled only when the fields that the chosen options require are filled and something differs
 * from the stored values. Saving builds a new web proxy with the password encrypted again, checks
 * it against the server when a manual server or Basic credentials are used, writes it into the
 * same ProxySettings instance, sets Result to Ok and closes the window. Any failure sets IsValid
 * to false and is logged.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Threading;
using MILATIA.Net;
using MILATIA.Net.Enums;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using TM.NutShell.Common.Core.Commands;
using TM.NutShell.Common.Core.Commands.Types;
using TM.NutShell.Common.Logging;
using TM.Protect.ProtectAPI;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Settings.Data;

namespace Next.Shell.ViewModel
{
    public class ProxySettingsDataContext : ViewModelBase
    {
        private readonly ITracer logger;
        /// <summary>
        /// The caller's settings instance; it is written to only after a successful save.
        /// </summary>
        private readonly ProxySettings proxySettings;
        private EServerOption serverOption;
        private EAuthenticationOption authenticationOption;
        private string serverAddress;
        private string name;
        private string domainPassword;
        private string domain;
        private bool showLoading;
        private bool isValid;
        /// <summary>
        /// Set by the DomainPassword setter; CanExecuteSaveCommandAsync reads this flag instead of
        /// comparing the password itself.
        /// </summary>
        private bool hasPasswordChanged;

        public ProxySettingsDataContext(ProxySettings settings, ITracer nextShellLogger)
        {
            logger = nextShellLogger;

            proxySettings = settings;
            // A null stored option becomes the enum's default value, the member with value 0.
            serverOption = proxySettings.ServerOption.GetValueOrDefault();
            authenticationOption = proxySettings.AuthenticationOption.GetValueOrDefault();
            name = proxySettings.MILATIAWebProxy.ProxyUsername;
            // The stored password is encrypted with CurrentUser scope (CreateMILATIAWebProxy);
            // the dialog shows it decrypted, and the change check compares the decrypted text.
            domainPassword = ProtectionService.DecryptInMemoryData(proxySettings.MILATIAWebProxy.ProxyPassword, null, DataProtectionScope.CurrentUser);
            domain = proxySettings.MILATIAWebProxy.ProxyDomain;
            serverAddress = proxySettings.MILATIAWebProxy.ProxyServerAddress;
            SaveCommandAsync = new CommandAsync(ExecuteSaveCommandAsync, CanExecuteSaveCommandAsync);
            // IsValid starts true and turns false only after a failed save attempt.
            isValid = true;
            // Stays NotSpecified unless a save succeeds.
            Result = EMessageWindowResult.NotSpecified;
        }

        public EMessageWindowResult Result { get; private set; }

        public ICommandAsync SaveCommandAsync { get; }

        #region Public properties
        public bool ShowLoading
        {
            get => showLoading;
            set => SetPropertySafe(ref showLoading, value);
        }

        public Next.Shell.Common.Enums.EServerOption ServerOption
        {
            get => serverOption;
            set
            {
                // Switching to Auto clears the address; for example, Manual with an address
                // switched to Auto leaves ServerAddress empty, which then differs from a stored
                // address in the Save check.
                if (SetPropertySafe(ref serverOption, value) && serverOption == EServerOption.Auto)
                {
                    ServerAddress = string.Empty;
                }
            }
        }

        public EAuthenticationOption AuthenticationOption
        {
            get => authenticationOption;
            set
            {
                // Any option other than Basic clears name, password and domain; clearing the
                // password also recomputes hasPasswordChanged against the stored value.
                if (SetPropertySafe(ref authenticationOption, value) && authenticationOption != EAuthenticationOption.BasicAuthentication)
                {
                    Name = string.Empty;
                    DomainPassword = string.Empty;
                    Domain = string.Empty;
                }
            }
        }

        public string ServerAddress
        {
            get => serverAddress;
            set => SetPropertySafe(ref serverAddress, value);
        }

        public string Name
        {
            get => name;
            set => SetPropertySafe(ref name, value);
        }

        public string DomainPassword
        {
            get => domainPassword;
            set
            {
                if (SetPropertySafe(ref domainPassword, value))
                {
                    // The edited value is compared with the decrypted stored one, so retyping the
                    // original password does not enable Save.
                    hasPasswordChanged = domainPassword != ProtectionService.DecryptInMemoryData(proxySettings.MILATIAWebProxy.ProxyPassword, null, DataProtectionScope.CurrentUser);
                }
            }
        }

        public string Domain
        {
            get => domain;
            set => SetPropertySafe(ref domain, value);
        }

        public bool IsValid
        {
            get => isValid;
            set => SetPropertySafe(ref isValid, value);
        }
        #endregion

        #region Commands
        #region CommandAsync SaveCommandAsync
        private bool CanExecuteSaveCommandAsync()
        {
            // Manual needs a non-blank address and Basic needs a non-blank name and password; for
            // example, Manual with a blank address gives false however much else changed.
            if ((ServerOption != EServerOption.Manual || !string.IsNullOrWhiteSpace(ServerAddress)) &&
                (AuthenticationOption !=EAuthenticationOption.BasicAuthentication ||
                 !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(DomainPassword)))
            {
                var milatiaWebProxy = proxySettings.MILATIAWebProxy;
                // Any difference from the stored values enables Save; the options are compared
                // with nullable stored values, so a null stored option counts as different from
                // every selection.
                return Name != milatiaWebProxy.ProxyUsername ||
                       Domain != milatiaWebProxy.ProxyDomain ||
                       ServerAddress != milatiaWebProxy.ProxyServerAddress ||
                       ServerOption != proxySettings.ServerOption ||
                       AuthenticationOption != proxySettings.AuthenticationOption ||
                       hasPasswordChanged;
            }

            return false;
        }

        private async Task ExecuteSaveCommandAsync()
        {
            ShowLoading = true;
            try
            {
                // Built before validation so that the validator works with the edited values.
                var webProxy = CreateMILATIAWebProxy();
                // Only manual servers or Basic credentials are tested. Auto detection with Windows
                // or Digest skips validation and counts as valid.
                if (AuthenticationOption == EAuthenticationOption.BasicAuthentication ||
                    ServerOption == EServerOption.Manual)
                {
                    // The validator gets the server address together with the proxy resolved for
                    // that address.
                    var validator = new MILATIAWebProxyValidator(ServerAddress, webProxy.GetProxy(ServerAddress));
                    await Task.Run(() =>
                    {
                        Dispatcher.CurrentDispatcher.Invoke(() => IsValid = validator.Validate());
                    });
                }
                else
                {
                    IsValid = true;
                }

                // IsValid holds the result of this attempt, or true when validation was
                // skipped.
                if (!IsValid)
                {
                    // Thrown so that the shared catch marks the dialog invalid and logs it,
                    // leaving the stored settings untouched.
                    throw new InvalidOperationException($"Proxy: {webProxy} - settings invalid");
                }

                // Written only after validation passed; UseProxy copies the value set in
                // CreateMILATIAWebProxy.
                proxySettings.ServerOption = ServerOption;
                proxySettings.AuthenticationOption = AuthenticationOption;
                proxySettings.MILATIAWebProxy = webProxy;
                proxySettings.UseProxy = webProxy.UseProxy;

                Result = EMessageWindowResult.Ok;

                // Closes only on success; after a failure the window stays open with IsValid
                // false.
                ServiceManager.GetService<IViewService>().CloseWindow(this);
            }
            catch (Exception ex)
            {
                IsValid = false;
                logger.Error(ex);
            }
            finally
            {
                ShowLoading = false;
            }
        }
        #endregion CommandAsync SaveCommandAsync

        #endregion

        #region Private methods
        /// <summary>
        /// Maps the dialog option onto the proxy's authentication: Basic and Digest map directly,
        /// and every other option becomes Windows.
        /// </summary>
        private MILATIAWebProxy CreateMILATIAWebProxy()
        {
            var authentication = EDVSEWebProxyServerAuthentication.Windows;
            if (AuthenticationOption == EAuthenticationOption.BasicAuthentication)
            {
                authentication = EDVSEWebProxyServerAuthentication.Basic;
            }
            else if(AuthenticationOption == EAuthenticationOption.DigestAuthentication)
            {
                authentication = EDVSEWebProxyServerAuthentication.Digest;
            }

            // The password is encrypted with CurrentUser scope, so only the same Windows user can
            // decrypt it; Manual maps to custom server settings and any other option to detection,
            // and UseProxy is set true on each proxy built here.
            var milatiaWebProxy = new MILATIAWebProxy
            {
                ProxyUsername = Name,
                ProxyPassword = ProtectionService.EncryptInMemoryData(DomainPassword, null, DataProtectionScope.CurrentUser),
                ProxyDomain = Domain,
                ProxyServerAddress = ServerAddress,
                MILATIAWebProxyServerSettings = ServerOption == EServerOption.Manual ? EDVSEWebProxyServerSettings.Custom : EDVSEWebProxyServerSettings.Detect,
                MILATIAWebProxyServerAuthentication = authentication,
                UseProxy = true
            };
            return milatiaWebProxy;
        }
        #endregion Private methods
    }
}
