/*
 * Holds the text, title and button choices for a message window and records which button closed
 * it. The constructor fixes which of the four buttons show. The close command takes a result
 * value, stores it in Result and then asks the view service to close the window bound to this
 * instance, so a caller can read Result once the window is gone.
 */
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Enums;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;

namespace Next.Shell.ViewModel
{
    public class MessageWindowViewModel : ViewModelBase
    {
        #region Fields

        private string message;
        private string windowTitle;
        private string universalButtonText;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the OK button shows by default, and a null universalButtonText leaves that button
        /// without a label. For example, passing isOkVisible false and isYesVisible and isNoVisible
        /// true gives a window with only Yes and No.
        /// </summary>
        public MessageWindowViewModel(string message, bool isOkVisible = true, bool isYesVisible = false, bool isNoVisible = false, bool isUniveralButtonVisible = false, string universalButtonText = null, string windowTitle = null, string subject = null)
        {
            this.Message = message;
            // The subject names the message in the title where no window title is given. A null
            // title is stored as an empty string, so the title binding never receives null.
            this.WindowTitle = windowTitle ?? subject ?? string.Empty;
            this.CloseCommand = new RelayCommand<EMessageWindowResult>(this.ExecuteCloseCommand);

            this.IsNoButtonVisible = isNoVisible;
            this.IsOkButtonVisible = isOkVisible;
            this.IsYesButtonVisible = isYesVisible;
            this.IsUniversalButtonVisible = isUniveralButtonVisible;
            this.UniversalButtonText = universalButtonText;
        }

        #endregion

        #region Public Property

        public string WindowTitle
        {
            get
            {
                return this.windowTitle;
            }
            set
            {
                this.SetPropertySafe(ref this.windowTitle, value, nameof(this.WindowTitle));
            }
        }

        public string UniversalButtonText
        {
            get
            {
                return this.universalButtonText;
            }
            set
            {
                this.SetPropertySafe(ref this.universalButtonText, value, nameof(this.UniversalButtonText));
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.SetPropertySafe(ref this.message, value, nameof(this.Message));
            }
        }

        /// <summary>
        /// The four visibility flags have no setter, so they are fixed at construction and raise no
        /// change notice.
        /// </summary>
        public bool IsOkButtonVisible
        {
            get;
        }

        public bool IsYesButtonVisible
        {
            get;
        }

        public bool IsUniversalButtonVisible
        {
            get;
        }

        public bool IsNoButtonVisible
        {
            get;
        }

        /// <summary>
        /// Holds the enum's default value until the close command runs, so a window closed some
        /// other way leaves it unchanged.
        /// </summary>
        public EMessageWindowResult Result
        {
            get;
            private set;
        }

        #endregion

        #region Public Commands

        /// <summary>
        /// The setter is public, and a replacement command would no longer record Result or close
        /// the window.
        /// </summary>
        public RelayCommand<EMessageWindowResult> CloseCommand
        {
            get;
            set;
        }

        #endregion

        private void ExecuteCloseCommand(EMessageWindowResult result)
        {
            // Result is set before the window closes, so code that reads it once the window is
            // gone sees the chosen value.
            this.Result = result;

            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }
    }
}
