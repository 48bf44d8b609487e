/*
 * Builds a window whose base gets the catalog-selection origin and two false flags, and keeps only
 * the close button in the caption bar.
 */
using TM.NutShell.Common.Constants;
using TM.NutShell.Common.Controls;
using System.Windows;

namespace Next.Shell.View
{
    /// <summary>
    /// Interaction logic for CatalogSelectionWindow.xaml
    /// </summary>
    public partial class CatalogSelectionWindow
    {
        #region constructors

        public CatalogSelectionWindow() : base(EWindowStateChangeOrigin.CatalogSelection, false, false)
        {
            InitializeComponent();

            // Minimize and maximize are collapsed, so the caption bar offers close alone.
            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Visible);
        }
        #endregion constructors

    }
}
