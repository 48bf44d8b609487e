/*
 * Restricts a TextBox to decimal numbers with at most two fractional digits, optionally bounded by
 * MinValue and MaxValue. PreviewTextInput builds the text the input would produce and parses it.
 * PreviewKeyDown watches Backspace and Delete so that emptying the box leaves "0". Both handlers
 * first call TreatSelectedText to find what remains once any selection is replaced, and both step
 * the caret over the decimal separator instead of typing or deleting it. Focusing selects all
 * text.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace MILATIA.WPF.Behaviors
{
	public class TextBoxDecimalTypeEnterBehavior : Behavior<TextBox>
	{
		/// <summary>
		/// Upper bound in whole numbers; a value of 0 turns the bound off even when
		/// IsMaxValueCheckEnable is true.
		/// </summary>
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(TextBoxDecimalTypeEnterBehavior), new PropertyMetadata(0));

		public static readonly DependencyProperty IsMaxValueCheckEnableProperty = DependencyProperty.Register("IsMaxValueCheckEnable", typeof(bool), typeof(TextBoxDecimalTypeEnterBehavior), new PropertyMetadata(false));

		public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(TextBoxDecimalTypeEnterBehavior), new PropertyMetadata(0));

		public static readonly DependencyProperty IsMinValueCheckEnableProperty = DependencyProperty.Register("IsMinValueCheckEnable", typeof(bool), typeof(TextBoxDecimalTypeEnterBehavior), new PropertyMetadata(false));

		/// <summary>
		/// Set to true on every text change; nothing in this behavior sets it back to false.
		/// </summary>
		public static readonly DependencyProperty IsTextChangedProperty = DependencyProperty.Register("IsTextChanged", typeof(bool), typeof(TextBoxDecimalTypeEnterBehavior), new PropertyMetadata(false));

		public bool IsMaxValueCheckEnable
		{
			get
			{
				return (bool)GetValue(IsMaxValueCheckEnableProperty);
			}
			set
			{
				SetValue(IsMaxValueCheckEnableProperty, value);
			}
		}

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

		public bool IsMinValueCheckEnable
		{
			get
			{
				return (bool)GetValue(IsMinValueCheckEnableProperty);
			}
			set
			{
				SetValue(IsMinValueCheckEnableProperty, value);
			}
		}

		public bool IsTextChanged
		{
			get
			{
				return (bool)GetValue(IsTextChangedProperty);
			}
			set
			{
				SetValue(IsTextChangedProperty, value);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.PreviewTextInput += PreviewTextInputHandler;
			base.AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
			base.AssociatedObject.GotKeyboardFocus += AssociatedObject_GotKeyboardFocus;
			base.AssociatedObject.PreviewKeyDown += PreviewKeyDownHandler;
			base.AssociatedObject.TextChanged += AssociatedObject_TextChanged;
		}

		protected override void OnDetaching()
		{
			base.AssociatedObject.PreviewTextInput -= PreviewTextInputHandler;
			base.AssociatedObject.PreviewKeyDown -= PreviewKeyDownHandler;
			base.AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
			base.AssociatedObject.GotKeyboardFocus -= AssociatedObject_GotKeyboardFocus;
			base.AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
			base.OnDetaching();
		}

		private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
		{
			decimal result;
			TreatSelectedText(out var text);
			// If the separator is typed with the caret just before an existing one, the caret
			// steps past it. The parse below then sees two separators and fails, so in "12|.5" the
			// caret moves to "12.|5" and nothing is inserted.
			if (e.Text == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator && base.AssociatedObject.Text.Length > base.AssociatedObject.SelectionStart && base.AssociatedObject.Text.Substring(base.AssociatedObject.SelectionStart, 1) == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
			{
				base.AssociatedObject.SelectionStart += 1;
			}
			// Blocks input that fails to parse under NumberStyles.Any in the current culture,
			// breaks an enabled bound, or has more than two decimals. For example, 1.234 gives
			// 123.4 % 1 = 0.4 and is blocked, while 1.23 gives 123 and passes.
			if (!decimal.TryParse(text.Insert(base.AssociatedObject.SelectionStart, e.Text), NumberStyles.Any, CultureInfo.CurrentCulture, out result) || (IsMaxValueCheckEnable && MaxValue != 0 && result > MaxValue) || (IsMinValueCheckEnable && result < MinValue) || result * 100m % 1m != 0m)
			{
				e.Handled = true;
			}
		}

		private void PreviewKeyDownHandler(object sender, KeyEventArgs e)
		{
			string text = null;
			// With no selection, a separator just before the caret makes the caret step left, so
			// the default Backspace removes the digit before it: "12.|5" becomes "1.5". text is
			// only a prediction, used to spot an emptied box.
			if (e.Key == Key.Back && !TreatSelectedText(out text) && base.AssociatedObject.SelectionStart > 0)
			{
				if (base.AssociatedObject.Text.Substring(base.AssociatedObject.SelectionStart - 1, 1) == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
				{
					base.AssociatedObject.SelectionStart -= 1;
				}
				text = base.AssociatedObject.SelectionStart > 0 ? base.AssociatedObject.Text.Remove(base.AssociatedObject.SelectionStart - 1, 1) : base.AssociatedObject.Text;
			}
			else if (e.Key == Key.Delete && !TreatSelectedText(out text) && base.AssociatedObject.Text.Length > base.AssociatedObject.SelectionStart)
			{
				if (base.AssociatedObject.Text.Substring(base.AssociatedObject.SelectionStart, 1) == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
				{
					base.AssociatedObject.SelectionStart += 1;
				}
				text = base.AssociatedObject.SelectionStart < base.AssociatedObject.Text.Length ? base.AssociatedObject.Text.Remove(base.AssociatedObject.SelectionStart, 1) : base.AssociatedObject.Text;
			}
			// Non-empty predicted text is left to the TextBox's own key handling; other keys
			// arrive here with text still null and reach the check below.
			if (!string.IsNullOrEmpty(text))
			{
				return;
			}
			// Removing the last character, or a selection covering all text, would empty the box,
			// so it becomes "0" and the key is swallowed.
			if (e.Key == Key.Back || e.Key == Key.Delete)
			{
				base.AssociatedObject.Text = "0";
				base.AssociatedObject.SelectionLength = 0;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Returns false only for non-blank text with no selection, giving the whole text.
		/// Otherwise it returns true with the text left after removing the selection, or empty for
		/// blank text. A selection running past the end is clamped on the TextBox itself.
		/// </summary>
		private bool TreatSelectedText(out string text)
		{
			text = string.Empty;
			if (!string.IsNullOrWhiteSpace(base.AssociatedObject.Text))
			{
				int length = base.AssociatedObject.Text.Length;
				if (base.AssociatedObject.SelectionLength <= 0)
				{
					text = base.AssociatedObject.Text;
					return false;
				}
				if (base.AssociatedObject.SelectionStart >= length)
				{
					return true;
				}
				if (base.AssociatedObject.SelectionStart + base.AssociatedObject.SelectionLength >= length)
				{
					base.AssociatedObject.SelectionLength = length - base.AssociatedObject.SelectionStart;
				}
				text = base.AssociatedObject.Text.Remove(base.AssociatedObject.SelectionStart, base.AssociatedObject.SelectionLength);
			}
			return true;
		}

		private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
		{
			IsTextChanged = true;
		}

		private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A click on an unfocused box only focuses it and is swallowed, so the select-all done
			// on focus is kept.
			if (!base.AssociatedObject.IsKeyboardFocusWithin)
			{
				base.AssociatedObject.Focus();
				e.Handled = true;
			}
		}

		private void AssociatedObject_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			base.AssociatedObject.SelectAll();
		}
	}
}
