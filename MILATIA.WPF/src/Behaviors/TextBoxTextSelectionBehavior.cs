/*
 * Adds selection handling to a TextBox. The selection is mirrored into the bindable SelectedText,
 * and a double-click passes the whole text to CommandDoubleClickOnText. With
 * IsEnabledAutoSelection on, receiving keyboard focus selects all text. Every left press is marked
 * handled, so a click focuses the box without the TextBox placing the caret from it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATIA.WPF.Command;
using Microsoft.Xaml.Behaviors;

namespace MILATIA.WPF.Behaviors
{
	public class TextBoxTextSelectionBehavior : Behavior<TextBox>
	{
		public static readonly DependencyProperty IsEnabledAutoSelectionProperty = DependencyProperty.Register("IsEnabledAutoSelection", typeof(bool), typeof(TextBoxTextSelectionBehavior), new PropertyMetadata(false));

		public static readonly DependencyProperty SelectedTextProperty = DependencyProperty.Register("SelectedText", typeof(string), typeof(TextBoxTextSelectionBehavior), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty CommandDoubleClickOnTextProperty = DependencyProperty.Register("CommandDoubleClickOnText", typeof(RelayCommand<object>), typeof(TextBoxTextSelectionBehavior), new PropertyMetadata((PropertyChangedCallback)null));

		public RelayCommand<object> CommandDoubleClickOnText
		{
			get
			{
				return (RelayCommand<object>)GetValue(CommandDoubleClickOnTextProperty);
			}
			set
			{
				SetValue(CommandDoubleClickOnTextProperty, value);
			}
		}

		public string SelectedText
		{
			get
			{
				return (string)GetValue(SelectedTextProperty);
			}
			set
			{
				SetValue(SelectedTextProperty, value);
			}
		}

		public bool IsEnabledAutoSelection
		{
			get
			{
				return (bool)GetValue(IsEnabledAutoSelectionProperty);
			}
			set
			{
				SetValue(IsEnabledAutoSelectionProperty, value);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.SelectionChanged += TextBoxSelectionChangedHandler;
			base.AssociatedObject.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
			base.AssociatedObject.PreviewMouseDoubleClick += OnMouseDoubleClickEventHandler;
			base.AssociatedObject.GotKeyboardFocus += OnKeyboardFocusSelectText;
		}

		protected override void OnDetaching()
		{
			base.AssociatedObject.SelectionChanged -= TextBoxSelectionChangedHandler;
			base.AssociatedObject.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
			base.AssociatedObject.PreviewMouseDoubleClick -= OnMouseDoubleClickEventHandler;
			base.AssociatedObject.GotKeyboardFocus -= OnKeyboardFocusSelectText;
			base.OnDetaching();
		}

		private void OnMouseDoubleClickEventHandler(object sender, MouseButtonEventArgs e)
		{
			// Requires non-blank text; the command receives the full Text, not the current
			// selection.
			if (!string.IsNullOrWhiteSpace(base.AssociatedObject.Text) && CommandDoubleClickOnText != null && CommandDoubleClickOnText.CanExecute(base.AssociatedObject.Text))
			{
				CommandDoubleClickOnText.Execute(base.AssociatedObject.Text);
			}
		}

		private void OnKeyboardFocusSelectText(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Without IsEnabledAutoSelection, focus leaves the existing selection as it was.
			if (base.AssociatedObject != null && base.AssociatedObject.Text != null && IsEnabledAutoSelection)
			{
				base.AssociatedObject.SelectAll();
			}
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!base.AssociatedObject.IsKeyboardFocusWithin)
			{
				base.AssociatedObject.Focus();
			}
			// Set on every left press, not only the one that gives focus.
			e.Handled = true;
		}

		private void TextBoxSelectionChangedHandler(object sender, RoutedEventArgs e)
		{
			// Updated on every selection change, so the bound value also follows keyboard and
			// programmatic selections.
			SelectedText = base.AssociatedObject.SelectedText;
		}
	}
}
