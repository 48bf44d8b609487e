using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View.Settings
{
    /// <summary>
    /// The settings dialog: the general page and one page per catalogue.
    /// </summary>
    public partial class SettingsWindow
    {
        #region constructors

        public SettingsWindow() : base(EWindowStateChangeOrigin.Settings, true, false)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Visible);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors
    }
}
