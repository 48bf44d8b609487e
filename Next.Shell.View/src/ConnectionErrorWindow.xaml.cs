/*
 * Builds a window with the catalog-selection origin and flags false and true, then collapses its
 * minimize, maximize and close buttons, leaving no caption button at all.
 */
using System.Windows;

namespace Next.Shell.View
{
    using TM.NutShell.Common.Constants;
    using TM.NutShell.Common.Controls;

    public partial class ConnectionErrorWindow
    {
        public ConnectionErrorWindow() : base(EWindowStateChangeOrigin.CatalogSelection, false, true)
        {
            InitializeComponent();

            this.SetMinimizeButtonVisibility(Visibility.Collapsed);
            this.SetMaximizeButtonVisibility(Visibility.Collapsed);
            this.SetCloseButtonVisibility(Visibility.Collapsed);
        }
    }
}
