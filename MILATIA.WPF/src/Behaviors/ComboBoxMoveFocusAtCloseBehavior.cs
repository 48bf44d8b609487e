/*
 * Moves keyboard focus to the element below a ComboBox once its dropdown closes, so picking from
 * the list passes focus onward. The handler is added on attach and removed on detach.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class ComboBoxMoveFocusAtCloseBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DropDownClosed += AssociatedObject_DropDownClosed;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DropDownClosed -= AssociatedObject_DropDownClosed;
            base.OnDetaching();
        }

        private void AssociatedObject_DropDownClosed(object sender, System.EventArgs e)
        {
            // Focus moves only if the dropdown is still closed when this handler runs.
            if (!AssociatedObject.IsDropDownOpen)
            {
                AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
            }
        }
    }
}
