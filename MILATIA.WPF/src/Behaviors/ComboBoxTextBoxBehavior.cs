/*
 * Opens the dropdown of the ComboBox whose template hosts this TextBox when its text changes. It
 * acts only for non-blank text, while the TextBox has keyboard focus and the dropdown is closed,
 * and only when the text is not entirely selected. It does nothing when the ComboBox Tag is
 * "KeepComboBoxDropDownClosed".
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Behaviors
{
    public class ComboBoxTextBoxBehavior : Behavior<TextBox>
    {
		protected override void OnAttached()
		{
            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
			base.OnAttached();
		}

		protected override void OnDetaching()
		{
            AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
			base.OnDetaching();
		}

		private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (sender is TextBox)
			{
				TextBox textBox = sender as TextBox;
				if (string.IsNullOrWhiteSpace(textBox.Text)) return;
				if (AssociatedObject.TemplatedParent is ComboBox)
				{
					var comboBoxParent = AssociatedObject.TemplatedParent as ComboBox;
					{
						if (textBox.IsKeyboardFocused)
						{
							// open dropdown
							if (comboBoxParent != null)
							{
								if (!comboBoxParent.IsDropDownOpen)
								{
                                    if (string.Compare(textBox.SelectedText, textBox.Text) != 0)
                                    {
										if(comboBoxParent.Tag?.ToString() == "KeepComboBoxDropDownClosed")
                                        {
                                            return;
                                        }
                                        else
                                        {
											// The selected text is captured first. Opening the
											// dropdown is queued on the dispatcher, so it runs
											// after this TextChanged handler returns.
											var selectedText = string.Copy(textBox.SelectedText);
											// open dropdown
											Application.Current.Dispatcher.BeginInvoke(new Action(() => comboBoxParent.IsDropDownOpen = true));

											// If the whole text is now selected, the selection is
											// reset to run from the first place the captured text
											// occurs up to the end of the text.
											if (string.Compare(textBox.SelectedText, textBox.Text) == 0)
											{
												// select typed string again
												textBox.Select(textBox.Text.IndexOf(selectedText), textBox.Text.Length - textBox.Text.IndexOf(selectedText));
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
