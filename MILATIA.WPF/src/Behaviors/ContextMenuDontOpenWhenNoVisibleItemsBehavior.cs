/*
 * Keeps a context menu from showing when none of its element items is visible. When the menu turns
 * visible and no FrameworkElement item is Visible, the menu collapses itself. When it closes it
 * goes back to Visible, so the next opening is checked again from a clean state. Both handlers are
 * hooked on attach and unhooked on detach.
 */
using MILATIA.WPF.Helpers;
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ContextMenuDontOpenWhenNoVisibleItemsBehavior : Behavior<ContextMenu>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;
            AssociatedObject.Closed += AssociatedObject_Closed;
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;
            AssociatedObject.Closed -= AssociatedObject_Closed;
        }

        private void AssociatedObject_Closed(object sender, RoutedEventArgs e)
        {
            // Without this reset a collapsed menu would stay collapsed, and later openings would
            // never raise the change to visible.
            AssociatedObject.Visibility = Visibility.Visible;
        }

        private void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible is handled; the menu is set back to Visible when it closes.
            if ((bool)e.NewValue)
            {
                // Only items that are FrameworkElements count, so plain data items are skipped;
                // with no element items All returns true and the menu collapses.
                var visibleMenuItems = AssociatedObject.Items.OfType<FrameworkElement>().ToList();
                if (visibleMenuItems.All(x => x.Visibility != Visibility.Visible))
                {
                    AssociatedObject.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
