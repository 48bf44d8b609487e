/*
 * Keeps a ComboBox's selection and enabled state in step with its items. Whenever the item list
 * changes, the first item is selected unless SkipOnRestore is set. The box is enabled when it has
 * items and disabled when it is empty. A string selection is copied into the bindable Selected
 * property. The item-collection handler is added on Loaded, not on attach, and removed on detach.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Collections.Specialized;

namespace MILATIA.WPF.Behaviors
{
    public class ComboBoxOneElementBehavior : Behavior<ComboBox>
    {
        /// <summary>
        /// When true, item changes leave the current selection alone but still update the enabled
        /// state and Selected.
        /// </summary>
        public static readonly DependencyProperty SkipOnRestoreProperty =
            DependencyProperty.Register("SkipOnRestore", typeof(bool), typeof(ComboBoxOneElementBehavior), new PropertyMetadata(false));
        public bool SkipOnRestore
        {
            get { return (bool)GetValue(SkipOnRestoreProperty); }
            set { SetValue(SkipOnRestoreProperty, value); }
        }
        /// <summary>
        /// Receives the selected item only when it is a string; other item types leave it
        /// unchanged. It defaults to the empty string.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(string), typeof(ComboBoxOneElementBehavior), new PropertyMetadata(string.Empty));

        public string Selected
        {
            get { return (string)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject.Items != null)
                ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged -= ComboBoxOneElementBehavior_CollectionChanged;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;

            base.OnDetaching();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Items is cast to INotifyCollectionChanged so that additions and removals after
            // loading reach the handler below.
            if (AssociatedObject.Items != null)
                ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged += ComboBoxOneElementBehavior_CollectionChanged;
        }

        private void ComboBoxOneElementBehavior_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject.Items != null && AssociatedObject.Items.Count > 0)
            {
                if (SkipOnRestore == false)
                    AssociatedObject.SelectedItem = AssociatedObject.Items[0];
                if (AssociatedObject.IsEnabled == false)
                    AssociatedObject.IsEnabled = true;
            }
            else
            {
                if (AssociatedObject.IsEnabled == true)
                    AssociatedObject.IsEnabled = false;
            }

            // This runs for both branches, so clearing the items keeps whatever string Selected
            // last held.
            if (AssociatedObject.SelectedItem is string)
                Selected = AssociatedObject.SelectedItem as string;
        }
    }
}
