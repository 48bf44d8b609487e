/*
 * Turns the Left arrow in a DataGrid into a request flag. SetFocusOnMainControl is set to true and
 * the key is consumed, so the grid does not move to the cell on the left. This class never sets
 * the flag back to false, so whatever binds to it must reset it before another Left press can
 * change it again.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class DataGridFocusOutOnLeftKeyDownBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty SetFocusOnMainControlProperty =
            DependencyProperty.Register(
                nameof(SetFocusOnMainControl),
                typeof(bool),
                typeof(DataGridFocusOutOnLeftKeyDownBehavior),
                new PropertyMetadata(
                    false));

        public bool SetFocusOnMainControl
        {
            get { return (bool)GetValue(SetFocusOnMainControlProperty); }
            set { SetValue(SetFocusOnMainControlProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                SetFocusOnMainControl = true;
                // Because the preview event is marked handled, the grid's own left navigation does
                // not run.
                e.Handled = true;
            }
        }
    }
}
