using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View
{
    /// <summary>
    /// The request to allow HTTPS access to the update server.
    /// </summary>
    public partial class HttpsAccessWindow
    {
        #region constructors

        public HttpsAccessWindow() : base(EWindowStateChangeOrigin.HttpsAccess, false, false)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors
    }
}
