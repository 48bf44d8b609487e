/*
 * Limits a TextBox to letters and digits and runs a command when the text length reaches
 * MaxLength. Typed text is filtered in PreviewTextInput, the space key in PreviewKeyDown, and
 * pasted text in a pasting handler, each through IsAllLettersOrNumbers. Setting SetFocusOnTextBox
 * to true focuses the box and selects its text once the dispatcher is idle, then resets the
 * property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MILATIA.WPF.Command;
using Microsoft.Xaml.Behaviors;

namespace MILATIA.WPF.Behaviors
{
	public class TextBoxNumberOrLetterCheckBehavior : Behavior<TextBox>
	{
		public static readonly DependencyProperty CommandLengthChangedToMaxProperty = DependencyProperty.Register("CommandLengthChangedToMax", typeof(RelayCommand), typeof(TextBoxNumberOrLetterCheckBehavior), new PropertyMetadata((PropertyChangedCallback)null));

		/// <summary>
		/// Only stops CommandLengthChangedToMax from running; character filtering stays active.
		/// </summary>
		public static readonly DependencyProperty IsDisabledBehaviorProperty = DependencyProperty.Register("IsDisabledBehavior", typeof(bool), typeof(TextBoxNumberOrLetterCheckBehavior), new PropertyMetadata(false));

		public static readonly DependencyProperty SetFocusOnTextBoxProperty = DependencyProperty.Register("SetFocusOnTextBox", typeof(bool), typeof(TextBoxNumberOrLetterCheckBehavior), new PropertyMetadata(false, SetFocusOnTextBoxChanged));

		public RelayCommand CommandLengthChangedToMax
		{
			get
			{
				return (RelayCommand)GetValue(CommandLengthChangedToMaxProperty);
			}
			set
			{
				SetValue(CommandLengthChangedToMaxProperty, value);
			}
		}

		public bool IsDisabledBehavior
		{
			get
			{
				return (bool)GetValue(IsDisabledBehaviorProperty);
			}
			set
			{
				SetValue(IsDisabledBehaviorProperty, value);
			}
		}

		public bool SetFocusOnTextBox
		{
			get
			{
				return (bool)GetValue(SetFocusOnTextBoxProperty);
			}
			set
			{
				SetValue(SetFocusOnTextBoxProperty, value);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.TextChanged += TextBoxTextChangedEventHandler;
			base.AssociatedObject.PreviewTextInput += TextBoxPreviewTextInputHandler;
			base.AssociatedObject.PreviewKeyDown += TextBoxPreviewKeydownHandler;
			DataObject.AddPastingHandler(base.AssociatedObject, TextBoxPastingHandler);
		}

		protected override void OnDetaching()
		{
			base.AssociatedObject.TextChanged -= TextBoxTextChangedEventHandler;
			base.AssociatedObject.PreviewTextInput -= TextBoxPreviewTextInputHandler;
			base.AssociatedObject.PreviewKeyDown -= TextBoxPreviewKeydownHandler;
			DataObject.RemovePastingHandler(base.AssociatedObject, TextBoxPastingHandler);
			base.OnDetaching();
		}

		private static void SetFocusOnTextBoxChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			// Acts only when the value becomes true. The work queued at ContextIdle runs after
			// higher-priority dispatcher work such as layout and rendering. Resetting the property
			// to false lets a later true trigger it again.
			if (dependencyObject is TextBoxNumberOrLetterCheckBehavior && e.NewValue != e.OldValue && e.NewValue is bool && (bool)e.NewValue)
			{
				TextBoxNumberOrLetterCheckBehavior textBoxNumberOrLetterCheckBehavior = dependencyObject as TextBoxNumberOrLetterCheckBehavior;
				Application.Current.Dispatcher.BeginInvoke(new Action(delegate
				{
					textBoxNumberOrLetterCheckBehavior.AssociatedObject.SelectionStart = 0;
					textBoxNumberOrLetterCheckBehavior.AssociatedObject.SelectionLength = textBoxNumberOrLetterCheckBehavior.AssociatedObject.Text.Length;
					textBoxNumberOrLetterCheckBehavior.AssociatedObject.Focus();
					textBoxNumberOrLetterCheckBehavior.SetFocusOnTextBox = false;
				}), DispatcherPriority.ContextIdle);
			}
		}

		private void TextBoxPastingHandler(object sender, DataObjectPastingEventArgs e)
		{
			// Only text data is checked; a paste containing any character that is not a letter or
			// digit is cancelled whole, not filtered.
			if (e.DataObject.GetDataPresent(DataFormats.Text) && !IsAllLettersOrNumbers(e.DataObject.GetData(DataFormats.Text) as string))
			{
				e.CancelCommand();
			}
		}

		/// <summary>
		/// Uses char.IsLetter and char.IsNumber, so letters and digits of any script pass; null or
		/// empty text returns false.
		/// </summary>
		private bool IsAllLettersOrNumbers(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				foreach (char c in text)
				{
					if (!char.IsLetter(c) && !char.IsNumber(c))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		private void TextBoxPreviewKeydownHandler(object sender, KeyEventArgs e)
		{
			// Space is blocked here because a TextBox does not deliver a typed space through
			// PreviewTextInput.
			if (e.Key == Key.Space)
			{
				e.Handled = true;
			}
		}

		private void TextBoxPreviewTextInputHandler(object sender, TextCompositionEventArgs e)
		{
			// Empty compositions pass unchecked, since IsAllLettersOrNumbers would report them as
			// invalid.
			if (!string.IsNullOrEmpty(e.Text) && !IsAllLettersOrNumbers(e.Text))
			{
				e.Handled = true;
			}
		}

		private void TextBoxTextChangedEventHandler(object sender, TextChangedEventArgs e)
		{
			// Fires on each change that leaves the length equal to MaxLength, but only when the
			// command is set and CanExecute(null) allows it.
			if (!IsDisabledBehavior && base.AssociatedObject.Text != null && base.AssociatedObject.Text.Length == base.AssociatedObject.MaxLength && CommandLengthChangedToMax != null && CommandLengthChangedToMax.CanExecute(null))
			{
				CommandLengthChangedToMax.Execute(null);
			}
		}
	}
}
