/*
 * Makes Enter in a TextBox run EnterCommand with a null parameter, while Ctrl+Enter appends a line
 * break at the end of the text and moves the caret after it. Both cases mark the key handled, so
 * the TextBox never inserts its own newline.
 */
using MILATIA.WPF.Command;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class EnterKeyCommandInMultilineTextBoxBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register("EnterCommand", typeof(RelayCommand), typeof(EnterKeyCommandInMultilineTextBoxBehavior), new PropertyMetadata(null));

        public RelayCommand EnterCommand
        {
            get { return (RelayCommand)GetValue(EnterCommandProperty); }
            set { SetValue(EnterCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox temp = sender as TextBox;
            // This tests the live keyboard state rather than e.Key, so any key pressed while
            // Return is held down also lands here.
            if (Keyboard.IsKeyDown(Key.Return))
            {
                // Exact equality: Ctrl+Shift+Enter is not Control alone and goes to the command
                // branch.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // The break is appended at the end regardless of where the caret was.
                    temp.Text = temp.Text + "\r\n";
                    temp.SelectionStart = temp.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    // Marked handled even when no command is set, so a plain Enter never adds a
                    // line.
                    EnterCommand?.Execute(null);
                    e.Handled = true;
                }
            }
        }
    }
}
