using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View
{
    /// <summary>
    /// The splash screen, in the taskbar while the shell starts; it has no title bar buttons, the start-up hides it.
    /// </summary>
    public partial class SplashWindow
    {
        #region constructors

        public SplashWindow() : base(EWindowStateChangeOrigin.Splash, false, true)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Collapsed);
        }
        #endregion constructors
    }
}
