/*
 * Selects the only item of a ComboBox when its item list changes to exactly one entry and nothing
 * is selected yet. The handler is added on attach and removed on detach.
 */
using Microsoft.Xaml.Behaviors;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ComboBoxSelectFirstItemBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject.Items != null)
                ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged += ComboBoxSelectFirstItemBehavior_CollectionChanged;
        }
        protected override void OnDetaching()
        {
            if (AssociatedObject.Items != null)
                ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged -= ComboBoxSelectFirstItemBehavior_CollectionChanged;
            base.OnDetaching();
        }

        private void ComboBoxSelectFirstItemBehavior_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // An existing selection is never replaced, and with two or more items the choice is
            // left to the user. For example, adding one item to an empty box selects index 0.
            if (AssociatedObject.SelectedValue == null)
            {
                if (AssociatedObject.Items?.Count == 1)
                {
                    AssociatedObject.SelectedIndex = 0;
                }
            }
        }
    }
}
