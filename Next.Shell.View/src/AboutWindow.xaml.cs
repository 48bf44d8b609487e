using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View
{
    /// <summary>
    /// The about dialog: only the close button stays in its title bar.
    /// </summary>
    public partial class AboutWindow
    {
        #region constructors

        public AboutWindow() : base(EWindowStateChangeOrigin.About, false, false)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors
    }
}
