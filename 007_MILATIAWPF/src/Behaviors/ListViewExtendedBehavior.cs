using Microsoft.Xaml.Behaviors;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    /// <summary>
    /// Keeps a bound SelectedItems list in step with the ListView's selection. It can also scroll
    /// to newly added items or to the selected item.
    /// </summary>
    public class ListViewExtendedBehavior : Behavior<ListView>
    {
        #region Dependency properties
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList),
            typeof(ListViewExtendedBehavior), new PropertyMetadata(null, PropertyChangedCallback));

        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.Register("AutoScroll", typeof(bool),
            typeof(ListViewExtendedBehavior), new PropertyMetadata(false, null));

        public static readonly DependencyProperty ScrollToSelectedItemProperty = DependencyProperty.Register("ScrollToSelectedItem", typeof(bool),
            typeof(ListViewExtendedBehavior), new PropertyMetadata(false, null));
        #endregion

        #region Properties

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public bool AutoScroll
        {
            get { return (bool)GetValue(AutoScrollProperty); }
            set { SetValue(AutoScrollProperty, value); }
        }


        /// <summary>
        ///  Признак - колекция ListView должна автоматически спускатся к селектированному елементу
        ///  Использовать при "ручной" сортировки колекции ( не должна быть  у ListView установлена свойства SortDescriptions и DateContex не должен прилетать через Грид )
        /// </summary>
        public bool ScrollToSelectedItem
        {
            get { return (bool)GetValue(ScrollToSelectedItemProperty); }
            set { SetValue(ScrollToSelectedItemProperty, value); }
        }

        #endregion


        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            // Only the collection present at attach time is watched. A source set later is not
            // subscribed, so it never triggers AutoScroll.
            var notifyCollection = AssociatedObject.Items.SourceCollection as INotifyCollectionChanged;

            if (notifyCollection != null)
                notifyCollection.CollectionChanged += Collection_CollectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;

            // Unsubscribes from the collection current at detach time. If ItemsSource changed
            // after OnAttached, this is a different collection from the one subscribed there.
            var notifyCollection = AssociatedObject.Items.SourceCollection as INotifyCollectionChanged;
            if (notifyCollection != null)
                notifyCollection.CollectionChanged -= Collection_CollectionChanged;

            base.OnDetaching();
        }

        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var listView = (dependencyObject as ListViewExtendedBehavior).AssociatedObject;

            if (listView != null)
            {
                var collection = listView.SelectedItems;

                if (collection != null)
                {
                    if (args.OldValue != null && collection.Contains(args.OldValue))
                    {
                        collection.Remove(args.OldValue);
                    }

                    if (args.NewValue != null && !collection.Contains(args.NewValue))
                    {
                        collection.Add(args.NewValue);
                    }
                }
            }
        }

        /// <summary>
        /// Removals are applied before additions, and the Contains checks keep duplicates out.
        /// Example: a selection going from {A,B} to {B,C} removes A and adds C, and B is left
        /// alone.
        /// </summary>
        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    if (SelectedItems.Contains(item))
                    {
                        SelectedItems.Remove(item);
                    }
                }

                foreach (var item in e.AddedItems)
                {
                    if (!SelectedItems.Contains(item))
                    {
                        SelectedItems.Add(item);
                    }
                }
            }

            // Scrolls to the ListView's SelectedItem, which is the first selected item and not
            // necessarily the one just added in a multi-select.
            if (e.AddedItems?.Count > 0 && ScrollToSelectedItem)
                AssociatedObject.ScrollIntoView(AssociatedObject.SelectedItem);
        }

        /// <summary>
        /// Only Add actions scroll, and always to the last item in view order, whatever the insert
        /// index. Example: inserting at index 0 of 10 items still scrolls to item 9.
        /// </summary>
        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (AssociatedObject.Items.Count > 0 && AutoScroll)
                    AssociatedObject.ScrollIntoView(AssociatedObject.Items[AssociatedObject.Items.Count - 1]);
            }
        }
    }
}
