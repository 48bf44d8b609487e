/*
 * Rejects typed input that would leave the TextBox text unparseable as a double. The handler
 * builds the text as it would be after the input and cancels the input when double.TryParse, using
 * the current culture, fails.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class NumericTextBoxBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double _result;
            var textBoxFullText = GetFullText(e.Text);

            // For example, with "12" and the caret at the end, typing "a" gives "12a", which
            // fails, so the character is dropped. Typing "-" into an empty box gives "-", which
            // also fails.
            if (!double.TryParse(textBoxFullText, out _result))
                e.Handled = true;
        }

        /// <summary>
        /// Selected text is replaced by the input. For example, with "1234", SelectionStart 1 and
        /// SelectionLength 2, removing the selection gives "14", and inserting "9" at index 1 gives
        /// "194". Without a selection, the input is inserted at CaretIndex.
        /// </summary>
        private string GetFullText(string inputText)
        {
            // Если есть выделенный текст то его надо удалить
            if (!string.IsNullOrEmpty(AssociatedObject.SelectedText))
                return AssociatedObject.Text.Remove(AssociatedObject.SelectionStart, AssociatedObject.SelectionLength)
                    .Insert(AssociatedObject.SelectionStart, inputText);
            else
                return AssociatedObject.Text.Insert(AssociatedObject.CaretIndex, inputText);
        }
    }
}
