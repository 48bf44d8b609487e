/*
 * Hides a context menu on opening when none of its FrameworkElement items is Visible, through an
 * attached property set on the menu itself. Setting CheckItemsVisibility to true hooks a shared
 * static Opened handler on that menu, and setting it to false unhooks it. On each opening the
 * handler compares the items with the menu's current Visibility. It collapses an empty menu and
 * restores a collapsed menu whose items have become visible again, so the menu's own Visibility is
 * the only state kept between openings.
 */
using MILATIA.WPF.Helpers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ContextMenuVisibilityBehavior
    {
        public static readonly DependencyProperty CheckItemsVisibilityProperty =
        DependencyProperty.RegisterAttached("CheckItemsVisibility", typeof(bool), typeof(ContextMenuVisibilityBehavior),
            new FrameworkPropertyMetadata(false, OnCheckItemsVisibilityPropertyChanged));

        public static bool GetCheckItemsVisibility(ContextMenu obj)
        {
            return (bool)obj.GetValue(CheckItemsVisibilityProperty);
        }

        public static void SetCheckItemsVisibility(ContextMenu obj, bool value)
        {
            obj.SetValue(CheckItemsVisibilityProperty, value);
        }

        private static void OnCheckItemsVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contextMenu = d as ContextMenu;
            if (contextMenu == null)
                return;

            // WPF raises this callback only when the value actually changes, so setting true
            // repeatedly does not add the handler twice.
            if ((bool)e.NewValue)
            {
                contextMenu.Opened += ContextMenu_Opened;
            }
            else
            {
                contextMenu.Opened -= ContextMenu_Opened;
            }
        }

        private static void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as ContextMenu;
            if (contextMenu == null)
                return;

            // An empty menu, or one holding only non-element data items, gives All true and is
            // treated as empty.
            var hideEmptyMenu = contextMenu.Items.OfType<FrameworkElement>().All(x => x.Visibility != Visibility.Visible);
            if (hideEmptyMenu && contextMenu.Visibility == Visibility.Visible)
            {
                contextMenu.Visibility = Visibility.Collapsed;
            }
            else if (!hideEmptyMenu && contextMenu.Visibility == Visibility.Collapsed)
            {
                contextMenu.Visibility = Visibility.Visible;
            }
        }
    }
}
