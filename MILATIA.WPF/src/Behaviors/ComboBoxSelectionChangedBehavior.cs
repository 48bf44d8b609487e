/*
 * Runs a RelayCommand when the selection of a ComboBox changes after its dropdown has been opened.
 * Selection changes made while the dropdown has never been opened do not run it. Opening the
 * dropdown arms a one-shot SelectionChanged handler, and the handler disarms itself after running
 * the command.
 */
using MILATIA.WPF.Command;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ComboBoxSelectionChangedBehavior : Behavior<ComboBox>
    {
        public static readonly DependencyProperty SelectionChangedProperty =
            DependencyProperty.Register("SelectionChanged", typeof(RelayCommand), typeof(ComboBoxSelectionChangedBehavior), new PropertyMetadata(null));

        public RelayCommand SelectionChanged
        {
            get { return (RelayCommand)GetValue(SelectionChangedProperty); }
            set { SetValue(SelectionChangedProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DropDownOpened += AssociatedObject_DropDownOpened;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DropDownOpened -= AssociatedObject_DropDownOpened;
            base.OnDetaching();
        }

        private void AssociatedObject_DropDownOpened(object sender, System.EventArgs e)
        {
            // Removing before adding keeps exactly one subscription when the dropdown is opened
            // several times without a selection change.
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If no command is bound, the handler stays armed, so a later change can still run a
            // command that is bound afterwards.
            if(SelectionChanged != null)
            {
                SelectionChanged.Execute(null);

                // After this, selection changes are ignored until the next DropDownOpened.
                AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            }
        }
    }
}
