/*
 * Keeps a bound IList (SelectedItems) in step with the ListView's multi-selection in both
 * directions, and can scroll the list. Assigning a new list replaces the selection through
 * PropertyChangedCallback. User selection changes are copied into the current list by
 * AssociatedObject_SelectionChanged. AutoScroll brings the last item into view when items are
 * added, and ScrollToSelectedItem scrolls to the selection when it grows.
 */
using Microsoft.Xaml.Behaviors;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ListViewExtendedBehavior : Behavior<ListView>
    {
        #region Dependency properties
        /// <summary>
        /// Only assigning a new list reference runs the callback. Adding to or removing from the
        /// same list later does not change the ListView's selection.
        /// </summary>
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
            // The ListView's item collection is watched, so a source set later also triggers AutoScroll.
            var notifyCollection = AssociatedObject.Items as INotifyCollectionChanged;

            // A ListView's Items is an ItemCollection, which implements INotifyCollectionChanged,
            // so this subscription is made for every ListView.
            if (notifyCollection != null)
                notifyCollection.CollectionChanged += Collection_CollectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;

            // Unsubscribes from the ListView's item collection, the same one subscribed in OnAttached.
            var notifyCollection = AssociatedObject.Items as INotifyCollectionChanged;
            if (notifyCollection != null)
                notifyCollection.CollectionChanged -= Collection_CollectionChanged;

            base.OnDetaching();
        }

        /// <summary>
        /// Moves the ListView's selection from the old list to the new one. For example, with old
        /// {A,B}, new {B,C} and selection {A,B}, A is removed because it is not in the new list, C
        /// is added, and the result is {B,C}. Each loop walks an ArrayList copy, so
        /// SelectionChanged calls raised during the loop cannot change what it iterates over.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Before the behavior is attached, AssociatedObject is null and the assigned list is
            // not applied to any selection.
            var listView = (dependencyObject as ListViewExtendedBehavior).AssociatedObject;

            if (listView != null)
            {
                var collection = listView.SelectedItems;

                if (collection != null)
                {
                    var oldItems = args.OldValue as IList;
                    var newItems = args.NewValue as IList;

                    if (oldItems != null)
                    {
                        foreach (var item in new ArrayList(oldItems))
                            if (collection.Contains(item) && (newItems == null || !newItems.Contains(item)))
                                collection.Remove(item);
                    }

                    if (newItems != null)
                    {
                        foreach (var item in new ArrayList(newItems))
                            if (!collection.Contains(item))
                                collection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the change into the bound list. Removals are done before additions, and the
        /// Contains checks keep duplicates out. For example, with the list {A,B}, removed {A} and
        /// added {C}, the list becomes {B,C}.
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

            // Selector.SelectedItem is the first item of the current selection, so with
            // multi-select the item scrolled to may not be the one just added.
            if (e.AddedItems?.Count > 0 && ScrollToSelectedItem)
                AssociatedObject.ScrollIntoView(AssociatedObject.SelectedItem);
        }

        /// <summary>
        /// Only Add actions scroll, and they scroll to the last item in display order. With 5 items
        /// that is Items[4]. Remove, Move, Replace and Reset actions are ignored.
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
