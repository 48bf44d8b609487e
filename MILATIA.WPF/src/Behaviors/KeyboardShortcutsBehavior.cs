/*
 * Catches Ctrl+C, Ctrl+V and Enter before the element handles them, and runs the matching
 * KeyBinding from the element's own InputBindings instead. Bindings declared on parent elements
 * are not searched.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class KeyboardShortcutsBehavior : Behavior<UIElement>
    {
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

            if(sender is UIElement)
            {
                // Reads the physical state of either Ctrl key instead of using e.Key, because
                // while C or V is pressed e.Key holds that letter.
                if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (e.Key == Key.C || e.Key == Key.V)
                    {
                        // The modifiers must match exactly. A Ctrl+Shift+C press therefore does
                        // not match a binding declared as Ctrl+C.
                        var keyBinding = (sender as UIElement).InputBindings.OfType<KeyBinding>()
                            .FirstOrDefault(kb => kb.Key == e.Key && kb.Modifiers == e.KeyboardDevice.Modifiers);

                        if (keyBinding != null && keyBinding.Command != null && keyBinding.Command.CanExecute(keyBinding.CommandParameter))
                        {
                            // If the clipboard holds no text, the event is marked handled, so the
                            // control does no paste of its own, and the bound command then runs.
                            if (e.Key == Key.V && !Clipboard.ContainsText())
                            {
                                e.Handled = true;
                            }

                            // If the clipboard holds text, the method returns before running the
                            // command, which leaves the paste to the control's default handling.
                            if (e.Key == Key.V && Clipboard.ContainsText())
                            {
                                return;
                            }

                            keyBinding.Command.Execute(keyBinding.CommandParameter);
                        }
                    }
                }

                // For Enter only the key is compared, so Ctrl+Enter or Shift+Enter also match.
                // Here CanExecute is not checked and the event is not marked handled.
                if (e.Key == Key.Return)
                {
                    var keyBinding = (sender as UIElement).InputBindings.OfType<KeyBinding>()
                            .FirstOrDefault(kb => kb.Key == e.Key);
                    if (keyBinding != null && keyBinding.Command != null)
                        keyBinding.Command.Execute(keyBinding.CommandParameter);
                }
            }
            
        }
    }
}
