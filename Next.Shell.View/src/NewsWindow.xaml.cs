/*
 * Builds the release-notes window from its markup, then collapses its minimize button and leaves
 * maximize and close visible.
 */
using System.Windows;
using TM.NutShell.Common.Constants;

namespace Next.Shell.View
{
    /// <summary>
    /// The release notes, resizable.
    /// </summary>
    public partial class NewsWindow
    {
        #region constructors

        public NewsWindow() : base(EWindowStateChangeOrigin.News, true, false)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Visible);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors
    }
}
