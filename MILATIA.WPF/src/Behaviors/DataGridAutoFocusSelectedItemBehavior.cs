/*
 * Moves keyboard focus into the selected DataGrid row. After every selection change, while
 * IsEnabledAutoFocusOnSelectedItem is true (its default), focus is moved into the new row on a
 * deferred dispatcher call. Pressing Up on the first row or Down on the last sets
 * SetFocusOnSelected to true. The change callback for that property then selects row 0 if nothing
 * is selected, scrolls the selection into view and focuses the row. It finally resets the flag to
 * false, so the next request is again a change to true.
 */
using MILATIA.WPF.Helpers;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MILATIA.WPF.Behaviors
{
    /// <summary>
    /// Both deferred actions run at ContextIdle, after layout and input, when row containers are
    /// more likely to exist.
    /// </summary>
    public class DataGridAutoFocusSelectedItemBehavior : Behavior<DataGrid>
    {
        public bool SetFocusOnSelected
        {
            get { return (bool)GetValue(SetFocusOnSelectedProperty); }
            set { SetValue(SetFocusOnSelectedProperty, value); }
        }
        public bool IsEnabledAutoFocusOnSelectedItem
        {
            get { return (bool)GetValue(IsEnabledAutoFocusOnSelectedItemProperty); }
            set { SetValue(IsEnabledAutoFocusOnSelectedItemProperty, value); }
        }

        public static readonly DependencyProperty SetFocusOnSelectedProperty =
            DependencyProperty.Register(
                nameof(SetFocusOnSelected),
                typeof(bool),
                typeof(DataGridAutoFocusSelectedItemBehavior),
                new PropertyMetadata(
                    false,
                    SetFocusOnSelectedChanged));

        public static readonly DependencyProperty IsEnabledAutoFocusOnSelectedItemProperty =
            DependencyProperty.Register(
                nameof(IsEnabledAutoFocusOnSelectedItem),
                typeof(bool),
                typeof(DataGridAutoFocusSelectedItemBehavior),
                new PropertyMetadata(true));

        #region Override methods

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += DataGrid_SelectionChangedHandler;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= DataGrid_SelectionChangedHandler;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        #endregion

        /// <summary>
        /// Acts only on a change to true; the reset to false at the end raises this callback again
        /// and is ignored.
        /// </summary>
        private static void SetFocusOnSelectedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (dependencyObject is DataGridAutoFocusSelectedItemBehavior &&
                e.NewValue != e.OldValue &&
                e.NewValue is bool &&
                (bool)e.NewValue)
            {
                var behavior = dependencyObject as DataGridAutoFocusSelectedItemBehavior;
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (behavior.AssociatedObject != null &&
                        behavior.AssociatedObject.SelectedItem == null)
                    {
                        // With nothing selected, the first row is picked so there is a row to
                        // scroll to and focus.
                        behavior.AssociatedObject.SelectedIndex = 0;
                    }
                    if (behavior.AssociatedObject.SelectedItem != null)
                    {
                        behavior.AssociatedObject.ScrollIntoView(behavior.AssociatedObject.SelectedItem);
                        // ContainerFromItem gives null while the row has no generated container;
                        // the null-conditional then skips the focus move instead of failing.
                        var row = behavior.AssociatedObject.ItemContainerGenerator.ContainerFromItem(behavior.AssociatedObject.SelectedItem) as DataGridRow;
                        row?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                    // Resetting to false lets the same request be raised again later.
                    behavior.SetFocusOnSelected = false;
                }), DispatcherPriority.ContextIdle);
            }
        }

        void DataGrid_SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (AssociatedObject != null &&
                AssociatedObject.SelectedItem != null &&
                IsEnabledAutoFocusOnSelectedItem)
            {
                // Deferred because the row for a new selection may not be generated yet when
                // SelectionChanged fires.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    var dataGridRow = AssociatedObject.ItemContainerGenerator.ContainerFromItem(AssociatedObject.SelectedItem) as DataGridRow;
                    dataGridRow?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }), DispatcherPriority.ContextIdle);
            }
        }

        void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Example: with 5 rows, Down at index 4 sets the flag; with an empty grid,
            // SelectedIndex -1 equals Count - 1 = -1, so Down also sets it.
            if ((e.Key == Key.Up && AssociatedObject.SelectedIndex == 0) ||
                (e.Key == Key.Down && AssociatedObject.SelectedIndex == AssociatedObject.Items.Count - 1))
            {
                // The key is not marked handled, so the grid still processes it normally before
                // the deferred focus runs.
                SetFocusOnSelected = true;
            }
        }
    }
}
