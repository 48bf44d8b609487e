/*
 * Controls keyboard focus and item commands for a ListView. Setting SetFocusOnSelectedItem to
 * true, or any change that adds a non-null selected item, moves focus to the selected row's
 * container, selecting the first row if nothing is selected. A double-click on a row or Enter on a
 * focused row runs CommandEnterOnListViewItem with that row's data item. The Left key sets
 * SetFocusOnMainControl to true, which this class only writes and never reads.
 */
using MILATIA.WPF.Command;
using MILATIA.WPF.Helpers;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace MILATIA.WPF.Behaviors
{
    public class ListViewFocusOnSelectedItemBehavior : Behavior<ListView>
    {
        #region Dependency Properties
        /// <summary>
        /// This works as a one-shot trigger. The callback acts on true and then sets the property
        /// back to false.
        /// </summary>
        public static readonly DependencyProperty SetFocusOnSelectedItemProperty = DependencyProperty.Register("SetFocusOnSelectedItem", typeof(bool),
            typeof(ListViewFocusOnSelectedItemBehavior), new PropertyMetadata(false, SetFocusOnSelectedItemPropertyChanged));

        /// <summary>
        /// Only the Left key writes this property, and it only ever writes true. A binding source
        /// sees repeated Left presses only if the value is set back to false between them.
        /// </summary>
        public static readonly DependencyProperty SetFocusOnMainControlProperty = DependencyProperty.Register("SetFocusOnMainControl", typeof(bool),
            typeof(ListViewFocusOnSelectedItemBehavior), new PropertyMetadata(false, null));

        // Таким образом можно вызывать комманды для item-ого в ListView
        public static readonly DependencyProperty CommandEnterOnListViewItemProperty = DependencyProperty.Register("CommandEnterOnListViewItem", typeof(RelayCommand<object>),
            typeof(ListViewFocusOnSelectedItemBehavior), new PropertyMetadata(null, null));
        #endregion


        #region Properties
        public RelayCommand<object> CommandEnterOnListViewItem
        {
            get { return (RelayCommand<object>)GetValue(CommandEnterOnListViewItemProperty); }
            set
            {
                SetValue(CommandEnterOnListViewItemProperty, value);
            }
        }

        public bool SetFocusOnMainControl
        {
            get { return (bool)GetValue(SetFocusOnMainControlProperty); }
            set
            {
                SetValue(SetFocusOnMainControlProperty, value);
            }
        }

        public bool SetFocusOnSelectedItem
        {
            get { return (bool)GetValue(SetFocusOnSelectedItemProperty); }
            set
            {
                SetValue(SetFocusOnSelectedItemProperty, value);
            }
        }
        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += SelectedListViewItemChangedHandler;
            // The handler receives double-clicks raised on the ListView, and OriginalSource is
            // used to find which row was clicked.
            AssociatedObject.AddHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(ListViewItemDoubleClickEventHandler));
            AssociatedObject.KeyDown += ListViewKeyDownEventHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= SelectedListViewItemChangedHandler;
            // A new delegate removes the one added earlier, because delegates compare equal when
            // they have the same target and method.
            AssociatedObject.RemoveHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(ListViewItemDoubleClickEventHandler));
            AssociatedObject.KeyDown -= ListViewKeyDownEventHandler;
            base.OnDetaching();
        }

        /// <summary>
        /// The focus runs first, and then the property is set back to false so that the next true
        /// counts as a change again. That set re-enters this callback with false, which does
        /// nothing. With a TwoWay binding the false also flows back to the source.
        /// </summary>
        private static void SetFocusOnSelectedItemPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {

            if ((dependencyObject is ListViewFocusOnSelectedItemBehavior) && (e.NewValue != e.OldValue)
                && e.NewValue is bool && (bool)e.NewValue)
            {
                ((dependencyObject as ListViewFocusOnSelectedItemBehavior)).ExecuteSetFocusOnSelectedItem();
                (dependencyObject as ListViewFocusOnSelectedItemBehavior).SetFocusOnSelectedItem = false;
            }


        }

        /// <summary>
        /// Any change that adds a non-null item moves focus to the selected row. This also covers
        /// the call to SelectedIndex = 0 made in ExecuteSetFocusOnSelectedItem.
        /// </summary>
        private void SelectedListViewItemChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0 && e.AddedItems[0] != null)
            {
                ExecuteSetFocusOnSelectedItem();
            }
        }

        /// <summary>
        /// A double-click on a column header or on empty space finds no ListViewItem, and no
        /// command runs.
        /// </summary>
        private void ListViewItemDoubleClickEventHandler(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement)
            {
                ListViewItem ancestorOfTypeListBoxItem = VisualTreeHelpers.GetAncestorOfType<ListViewItem>(e.OriginalSource as FrameworkElement);

                if (CommandEnterOnListViewItem != null && ancestorOfTypeListBoxItem != null
                    // Если ListView не настроен то надо хотябы DataContex проверить
                    && ancestorOfTypeListBoxItem.DataContext != null
                    && CommandEnterOnListViewItem.CanExecute(ancestorOfTypeListBoxItem.DataContext))
                    CommandEnterOnListViewItem.Execute(ancestorOfTypeListBoxItem.DataContext);
            }
        }

        private void ListViewKeyDownEventHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                SetFocusOnMainControl = true;
            }
            else
            {
                if (e.OriginalSource is ListViewItem)
                {
                    // The row's Content is used here as the data item, whereas a double-click
                    // passes the row's DataContext.
                    object DataContext = (e.OriginalSource as ListViewItem).Content;

                    if (e.Key == Key.Return && e.OriginalSource is ListViewItem && CommandEnterOnListViewItem != null && CommandEnterOnListViewItem.CanExecute(DataContext))
                        CommandEnterOnListViewItem.Execute(DataContext);
                }
            }
        }

        /// <summary>
        /// If nothing is selected and items exist, this selects index 0, which raises
        /// SelectionChanged and calls the method again, this time through the else branch. Focusing
        /// is queued at ContextIdle priority so that the row container exists when the lookup runs.
        /// A row with no container, for example one not yet generated, is not focused.
        /// </summary>
        private void ExecuteSetFocusOnSelectedItem()
        {
            if (AssociatedObject.SelectedItem == null && AssociatedObject.Items != null && AssociatedObject.Items.Count > 0)
            {
                AssociatedObject.SelectedIndex = 0;
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var container = AssociatedObject.ItemContainerGenerator.ContainerFromItem(AssociatedObject.SelectedItem)
                        as ListViewItem;

                    if (container != null)
                        container.Focus();
                }),
                    System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
    }
}
