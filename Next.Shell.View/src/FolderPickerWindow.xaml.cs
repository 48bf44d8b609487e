/*
 * Shows a folder tree in a window that has only a close button, and passes each changed tree
 * selection to a data context that implements ISelectable.
 */
using Next.Shell.Controls;
using System.Windows;
using TM.NutShell.Common.Constants;
using TM.NutShell.Common.Controls;
using TM.NutShell.Common.Core.Interfaces;

namespace Next.Shell.View
{
    /// <summary>
    /// Interaction logic for FolderPickerWindow.xaml
    /// </summary>
    public partial class FolderPickerWindow : TMWindow
    {
        public FolderPickerWindow() : base(EWindowStateChangeOrigin.EWindowStateChangeOrigin_FolderPickerWindow_Constructor, false, true)
        {
            InitializeComponent();
            SetMinimizeButtonVisibility(Visibility.Collapsed);
            SetMaximizeButtonVisibility(Visibility.Collapsed);
            SetCloseButtonVisibility(Visibility.Visible);
        }

        private void FolderPickerTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Without an ISelectable data context, the event is left unhandled.
            if(DataContext is ISelectable selectable)
            {
                // A null new value makes this yield false, so Select(null) still runs; only a
                // non-null value equal to the old one is skipped.
                if(!(e.NewValue?.Equals(e.OldValue) ?? false))
                {
                    selectable.Select(e.NewValue);
                    e.Handled = true;
                }
            }
        }
    }
}
