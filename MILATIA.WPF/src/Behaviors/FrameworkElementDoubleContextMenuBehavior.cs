/*
 * Chooses and opens a context menu on mouse button release over the element. When
 * IsEnabledListViewItemSelection is true, the data of the enclosing ListViewItem is first made the
 * selected item of its ListView. The element's ContextMenu is then replaced with
 * LeftClickContenxtMenu for the left button or RightClickContextMenu for the right, if that menu
 * is set. After that, whatever ContextMenu the element now holds is opened at ApplicationIdle. The
 * menu is opened for any released button, including one that swapped nothing.
 */
using MILATIA.WPF.Helpers;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class FrameworkElementDoubleContextMenuBehavior : Behavior<FrameworkElement>
    {
        public ContextMenu LeftClickContenxtMenu
        {
            get { return (ContextMenu)GetValue(LeftClickContenxtMenuProperty); }
            set { SetValue(LeftClickContenxtMenuProperty, value); }
        }

        public bool IsEnabledListViewItemSelection
        {
            get { return (bool)GetValue(IsEnabledListViewItemSelectionProperty); }
            set { SetValue(IsEnabledListViewItemSelectionProperty, value); }
        }

        public ContextMenu RightClickContextMenu
        {
            get { return (ContextMenu)GetValue(RightClickContextMenuProperty); }
            set { SetValue(RightClickContextMenuProperty, value); }
        }

        public static readonly DependencyProperty LeftClickContenxtMenuProperty = DependencyProperty.Register("LeftClickContenxtMenu", typeof(ContextMenu), typeof(FrameworkElementDoubleContextMenuBehavior), new PropertyMetadata(null));
        public static readonly DependencyProperty RightClickContextMenuProperty = DependencyProperty.Register("RightClickContextMenu", typeof(ContextMenu), typeof(FrameworkElementDoubleContextMenuBehavior), new PropertyMetadata(null));
        public static readonly DependencyProperty IsEnabledListViewItemSelectionProperty = DependencyProperty.Register("IsEnabledListViewItemSelection", typeof(bool), typeof(FrameworkElementDoubleContextMenuBehavior), new PropertyMetadata(false));

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseUp += FrameworkElementMouseButtonUpEventHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseUp -= FrameworkElementMouseButtonUpEventHandler;
            base.OnDetaching();
        }

        private void FrameworkElementMouseButtonUpEventHandler(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject != null)
            {
                if (IsEnabledListViewItemSelection)
                {
                    // The sender is the element this behavior is attached to, so the search walks
                    // up from it through the visual tree.
                    var listViewItem = VisualTreeHelpers.GetAncestorOfType<ListViewItem>(sender as FrameworkElement);
                    if (listViewItem != null)
                    {
                        var listView = VisualTreeHelpers.GetAncestorOfType<ListView>(listViewItem);
                        if (listView != null)
                        {
                            // Reference comparison; assignment only when it differs avoids raising
                            // a selection change for an item that is already selected.
                            if (listView.SelectedItem != listViewItem.DataContext)
                            {
                                listView.SelectedItem = listViewItem.DataContext;
                            }
                        }
                    }
                }

                // Example: with only RightClickContextMenu set, a left click after a right click
                // changes nothing here and opens the right-click menu again.
                if (e.ChangedButton == MouseButton.Left && LeftClickContenxtMenu != null)
                {
                    AssociatedObject.ContextMenu = LeftClickContenxtMenu;
                }
                else if (e.ChangedButton == MouseButton.Right && RightClickContextMenu != null)
                {
                    AssociatedObject.ContextMenu = RightClickContextMenu;
                    // Only the right-button release is marked handled, so later handlers of that
                    // event do not act on it.
                    e.Handled = true;
                }

                // Deferred to ApplicationIdle so the selection change and the menu swap above are
                // processed before the menu opens.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (AssociatedObject.ContextMenu != null)
                    {
                        AssociatedObject.ContextMenu.IsOpen = true;
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }
    }
}
