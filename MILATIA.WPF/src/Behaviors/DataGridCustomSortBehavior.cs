/*
 * Replaces the DataGrid's own column sorting with a comparer supplied as CustomSorter. When
 * AllowCustomSort is true at attach time, a Sorting handler is hooked. The handler takes over the
 * event, flips the clicked column's direction and copies that direction and the column's
 * SortMemberPath onto the sorter. It then installs the sorter as CustomSort on the items' default
 * ListCollectionView. AllowCustomSort is read only on attach and detach, so changing it in between
 * does not hook or unhook the handler.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MILATIA.WPF.Command;
using MILATIA.WPF.Interfaces;
using Microsoft.Xaml.Behaviors;

namespace MILATIA.WPF.Behaviors
{
    public class DataGridCustomSortBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty CustomSorterProperty =
            DependencyProperty.Register(nameof(CustomSorter), typeof(ICustomSort), typeof(DataGridCustomSortBehavior));

        public ICustomSort CustomSorter
        {
            get { return (ICustomSort)GetValue(CustomSorterProperty); }
            set { SetValue(CustomSorterProperty, value); }
        }

        public static readonly DependencyProperty AllowCustomSortProperty =
            DependencyProperty.Register(nameof(AllowCustomSort), typeof(bool), typeof(DataGridCustomSortBehavior), new PropertyMetadata(false));

        public bool AllowCustomSort
        {
            get { return (bool)GetValue(AllowCustomSortProperty); }
            set { SetValue(AllowCustomSortProperty, value); }
        }

        #region Override methods

        protected override void OnAttached()
        {
            base.OnAttached();
            if (AllowCustomSort)
            {
                AssociatedObject.Sorting += CustomSortingEvent;
            }
            else
            {
                // Removing a handler that was never added is a no-op for events.
                AssociatedObject.Sorting -= CustomSortingEvent;
            }
        }

        protected override void OnDetaching()
        {
            if (AllowCustomSort)
            {
                AssociatedObject.Sorting -= CustomSortingEvent;
            }

            base.OnDetaching();
        }

        #endregion

        private void CustomSortingEvent(object sender, DataGridSortingEventArgs e)
        {
            // Set first, so the grid's built-in sort is suppressed even on the early returns
            // below; a header click then does nothing.
            e.Handled = true;

            if (AssociatedObject == null || AssociatedObject.ItemsSource == null)
            {
                return;
            }

            // Only a ListCollectionView offers CustomSort; any other default view ends the
            // handler.
            ListCollectionView view = CollectionViewSource.GetDefaultView(AssociatedObject.ItemsSource) as ListCollectionView;

            if (view == null)
            {
                return;
            }

            var customSorter = CustomSorter;
            if (customSorter == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(e.Column.SortMemberPath))
            {
                // An unsorted column (null) or a Descending one becomes Ascending, and Ascending
                // becomes Descending; the column header and the sorter get the same value.
                e.Column.SortDirection = customSorter.SortDirection = e.Column.SortDirection ==
                                                                      ListSortDirection.Ascending
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending;
                customSorter.SortedMember = e.Column.SortMemberPath;
                // The sorter must also implement IComparer, or this cast throws
                // InvalidCastException; assigning CustomSort makes the view re-sort with it.
                view.CustomSort = (IComparer)customSorter;
            }
        }
    }
}
