/*
 * Attaches to a ToggleButton, focuses the button whenever it becomes checked and turns the Right
 * arrow key into a flag. Pressing Right sets SetFocusInSideTheAcordeon to true and marks the key
 * handled, so the button does not process that key itself. Because the flag is a dependency
 * property, a binding can react to it. The handlers are attached in OnAttached and removed in
 * OnDetaching.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class ToggleButtonSetFocusIfIsCheckedBehavior : Behavior<ToggleButton>
    {
        public bool SetFocusInSideTheAcordeon {
            get { return (bool)GetValue(SetFocusInSideTheAcordeonProperty); }
            set { SetValue(SetFocusInSideTheAcordeonProperty, value); }
        }

        public static readonly DependencyProperty SetFocusInSideTheAcordeonProperty =
            DependencyProperty.Register("SetFocusInSideTheAcordeon", typeof(bool), typeof(ToggleButtonSetFocusIfIsCheckedBehavior), new PropertyMetadata(false));

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Checked += TooggleButtonCheckedHandler;
            AssociatedObject.PreviewKeyDown += TooggleButtonPreviewKeyDownHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Checked -= TooggleButtonCheckedHandler;
            AssociatedObject.PreviewKeyDown -= TooggleButtonPreviewKeyDownHandler;

            base.OnDetaching();
        }

        private void TooggleButtonPreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right) {
                SetFocusInSideTheAcordeon = true;
                e.Handled = true;
            }
        }

        private void TooggleButtonCheckedHandler(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable for three-state buttons, so a null (indeterminate) or false
            // value leaves the focus unchanged.
            if (AssociatedObject.IsChecked.HasValue && AssociatedObject.IsChecked.Value) {
                AssociatedObject.Focus();
            }
        }
    }
}
