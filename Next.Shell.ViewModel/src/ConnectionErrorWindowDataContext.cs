using System;
using System.Net;
using System.Net.NetworkInformation;
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using Next.Shell.Common.Extensions;
using Next.Shell.ViewModel.Parameters;

namespace Next.Shell.ViewModel
{
    /// <summary>
    /// ViewModel class of Connection Error Window
    /// </summary>
    public class ConnectionErrorWindowDataContext : ViewModelBase
    {
        #region Private Fields

        private string message;
        private string windowTitle;

        private bool isRetryButtonVisible;
        private bool isSetProxyButtonVisible;
        private bool isCancelButtonVisible;

        private readonly ConnectionErrorParameters parameters;

        #endregion

        #region Initializes

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionErrorWindowDataContext" /> class.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public ConnectionErrorWindowDataContext(ConnectionErrorParameters parameters)
        {
            // Kept for the whole dialog lifetime because retry and proxy setup read the host,
            // proxy settings and logger from it.
            this.parameters = parameters;

            // Null parameter values fall back to an empty text and to visible buttons, so a caller
            // only sets what it wants to change.
            Message = this.parameters.Message ?? string.Empty;
            WindowTitle = this.parameters.WindowTitle ?? string.Empty;
            IsRetryButtonVisible = this.parameters.IsRetryButtonVisible ?? true;
            IsSetProxyButtonVisible = this.parameters.IsSetProxyButtonVisible ?? true;
            IsCancelButtonVisible = this.parameters.IsCancelButtonVisible ?? true;

            // The commands are built after the visibility flags so bindings see a complete state
            // once the window shows them.
            CancelComand = new RelayCommand(ExecuteCancelCommand);
            SetProxyCommand = new RelayCommand(ExecuteSetProxyCommand);
            RetryCommand = new RelayCommand(ExecuteRetryCommand);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cancel comand.
        /// </summary>
        /// <value>
        /// The cancel comand.
        /// </value>
        public RelayCommand CancelComand { get; set; }

        /// <summary>
        /// Gets or sets the set proxy command.
        /// </summary>
        /// <value>
        /// The set proxy command.
        /// </value>
        public RelayCommand SetProxyCommand { get; set; }

        /// <summary>
        /// Gets or sets the retry command.
        /// </summary>
        /// <value>
        /// The retry command.
        /// </value>
        public RelayCommand RetryCommand { get; set; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public EMessageWindowResult Result { get; private set; }

        /// <summary>
        /// Counts failed retry attempts only. A successful retry closes the window instead of
        /// increasing it.
        /// </summary>
        private int retryCount;

        public int RetryCount
        {
            get { return retryCount; }
            set { this.SetPropertySafe(ref retryCount, value, nameof(RetryCount)); }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get { return message; }
            set { this.SetPropertySafe(ref message, value, nameof(Message)); }
        }

        /// <summary>
        /// Gets or sets the window title.
        /// </summary>
        /// <value>
        /// The window title.
        /// </value>
        public string WindowTitle
        {
            get { return windowTitle; }
            set { this.SetPropertySafe(ref windowTitle, value, nameof(WindowTitle)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the retry button should be visible.
        /// </summary>
        /// <value>
        ///     <c>true</c> if retry button is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsRetryButtonVisible
        {
            get { return isRetryButtonVisible; }
            set { this.SetPropertySafe(ref isRetryButtonVisible, value, nameof(IsRetryButtonVisible)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the set proxy button should be visible.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the set proxy button is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsSetProxyButtonVisible
        {
            get { return isSetProxyButtonVisible; }
            set { this.SetPropertySafe(ref isSetProxyButtonVisible, value, nameof(IsSetProxyButtonVisible)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button should be visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if cancel button is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelButtonVisible
        {
            get { return isCancelButtonVisible; }
            set { this.SetPropertySafe(ref isCancelButtonVisible, value, nameof(IsCancelButtonVisible)); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets Result before closing so the code that opened the dialog reads Cancel once the
        /// window is gone.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Result = EMessageWindowResult.Cancel;
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }

        /// <summary>
        /// Checks the host in two steps: a ping to the host name, then a request through the
        /// current proxy settings. Result is set to Retry and the window closed only when both
        /// pass.
        /// </summary>
        private void ExecuteRetryCommand()
        {
            try
            {
                // parameters.Host must be an absolute URI. A malformed or null host throws here
                // and is handled by the catch below as a failed retry.
                var hostUri = new Uri(parameters.Host);

                var reply = new Ping().Send(hostUri.Host);

                // A ping that gets a non-success reply is logged and leaves the window open, but
                // does not increase RetryCount. Only exceptions do.
                if (reply.Status != IPStatus.Success)
                {
                    parameters.Logger.Error($"Ping failed at host {hostUri}");
                    return;
                }

                var request = WebRequest.Create(parameters.Host);
                // Tests the connection with the proxy settings in parameters, so changes made in
                // the proxy dialog take effect on the next retry.
                request.TestConnection(parameters.ProxySettings);
            }
            catch (Exception e)
            {
                parameters.Logger.Error($"User tried to retry the connection but failed {e}");

                RetryCount++;
                return;
            }

            // Reached only when no step above threw or returned early.
            Result = EMessageWindowResult.Retry;
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }

        /// <summary>
        /// Opens the proxy dialog modally, then retries with the edited settings so the user does
        /// not have to press Retry again.
        /// </summary>
        private void ExecuteSetProxyCommand()
        {
            // The same proxy settings object is passed to the dialog, so edits made there are read
            // back by the retry that follows.
            var proxySettingsWindowDataContext = new ProxySettingsDataContext(parameters.ProxySettings, parameters.Logger);
            ServiceManager.GetService<IViewService>().OpenDialog(proxySettingsWindowDataContext);

            ExecuteRetryCommand();
        }

        #endregion
    }
}
