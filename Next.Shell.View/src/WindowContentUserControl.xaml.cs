using System.Windows;
using System.Windows.Input;

namespace Next.Shell.View
{
    /// <summary>
    /// The shell's main content: the catalogue tabs and the loading state.
    /// </summary>
    public partial class WindowContentUserControl
    {
        #region constructors

        public WindowContentUserControl()
        {
            InitializeComponent();
        }
        #endregion constructors

        /// <summary>
        /// Gives the keyboard focus back to the selected catalogue's content, e.g. after a dialog closed.
        /// </summary>
        public void FocusContent()
        {
            // The content (e.g. the browser user control) is no focus target itself: its first focusable element is.
            (CatalogTabControl.SelectedContent as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
    }
}
