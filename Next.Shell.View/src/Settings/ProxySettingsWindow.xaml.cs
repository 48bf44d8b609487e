using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View.Settings
{
    /// <summary>
    /// The proxy dialog; closing it from the title bar keeps the settings as they were.
    /// </summary>
    public partial class ProxySettingsWindow
    {
        #region constructors

        public ProxySettingsWindow() : base(EWindowStateChangeOrigin.ProxySettings, false, false)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors
    }
}
