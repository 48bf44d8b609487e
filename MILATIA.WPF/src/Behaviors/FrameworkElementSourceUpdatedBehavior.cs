/*
 * Turns each binding write-back on the attached element into a call to the TextChanged command.
 * WPF raises SourceUpdated only for bindings that set NotifyOnSourceUpdated=True, so other
 * bindings never reach the command.
 */
using MILATIA.WPF.Command;
using Microsoft.Xaml.Behaviors;
using System.Windows;


namespace MILATIA.WPF.Behaviors
{
    public class FrameworkElementSourceUpdatedBehavior : Behavior<FrameworkElement>
    {
        #region Dependency properties
        public static readonly DependencyProperty TextChangedProperty = DependencyProperty.Register("TextChanged", typeof(RelayCommand),
            typeof(FrameworkElementSourceUpdatedBehavior), new PropertyMetadata(null));
        #endregion 


        #region Properties
        public RelayCommand TextChanged
        {
            get { return (RelayCommand)GetValue(TextChangedProperty); }
            set { SetValue(TextChangedProperty, value); }
        }
        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();
            // SourceUpdated is a routed event, so updates on bindings of child elements also
            // bubble up to this handler.
            AssociatedObject.SourceUpdated += AssociatedObject_SourceUpdated;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SourceUpdated -= AssociatedObject_SourceUpdated;
            base.OnDetaching();
        }

        private void AssociatedObject_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // The command runs with a null parameter, and CanExecute is not checked first. If no
            // command is bound, nothing happens.
            TextChanged?.Execute(null);
        }
    }
}
