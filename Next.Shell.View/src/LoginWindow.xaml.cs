using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View
{
    /// <summary>
    /// The login dialog, in the taskbar while the main window is hidden; it closes through its own buttons only.
    /// </summary>
    public partial class LoginWindow
    {
        #region constructors

        public LoginWindow() : base(EWindowStateChangeOrigin.Login, false, true)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Collapsed);
        }
        #endregion constructors
    }
}
