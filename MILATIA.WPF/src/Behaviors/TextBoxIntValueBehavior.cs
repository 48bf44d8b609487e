/*
 * Keeps a TextBox's text an integer between MinValue and MaxValue. Typed input is checked in
 * PreviewTextInput against the text it would produce. Every other change, such as pasting or
 * deleting, is caught in TextChanged and rolled back to lastValidTextBoxValue with the caret at
 * the end. Both bounds default to 0, so unless they are set only "0" is accepted.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace MILATIA.WPF.Behaviors
{
	public class TextBoxIntValueBehavior : Behavior<TextBox>
	{
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(TextBoxIntValueBehavior));

		public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(TextBoxIntValueBehavior));

		private string lastValidTextBoxValue = string.Empty;

		public int MaxValue
		{
			get
			{
				return (int)GetValue(MaxValueProperty);
			}
			set
			{
				SetValue(MaxValueProperty, value);
			}
		}

		public int MinValue
		{
			get
			{
				return (int)GetValue(MinValueProperty);
			}
			set
			{
				SetValue(MinValueProperty, value);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
			base.AssociatedObject.TextChanged += AssociatedObject_TextChanged;
		}

		protected override void OnDetaching()
		{
			base.AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
			base.AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
			base.OnDetaching();
		}

		private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// With MinValue 1 and MaxValue 100, typing "0" after "10" gives "100", which passes;
			// another "0" gives "1000", which is blocked.
			if (!int.TryParse(GetFullText(e.Text), out var result) || result > MaxValue || result < MinValue)
			{
				e.Handled = true;
			}
			else
			{
				lastValidTextBoxValue = e.Text;
			}
		}

		private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			// An empty box also fails the parse, so clearing all text restores the last valid
			// value.
			if (!int.TryParse(textBox.Text, out var result) || result > MaxValue || result < MinValue)
			{
				textBox.Text = lastValidTextBoxValue;
				textBox.CaretIndex = textBox.Text.Length;
				e.Handled = true;
			}
			else
			{
				lastValidTextBoxValue = textBox.Text;
			}
		}

		/// <summary>
		/// Builds the text the input would produce: it replaces the selection if there is one,
		/// otherwise it inserts at the caret.
		/// </summary>
		private string GetFullText(string inputText)
		{
			if (!string.IsNullOrEmpty(base.AssociatedObject.SelectedText))
			{
				return base.AssociatedObject.Text.Remove(base.AssociatedObject.SelectionStart, base.AssociatedObject.SelectionLength).Insert(base.AssociatedObject.SelectionStart, inputText);
			}
			return base.AssociatedObject.Text.Insert(base.AssociatedObject.CaretIndex, inputText);
		}
	}
}
