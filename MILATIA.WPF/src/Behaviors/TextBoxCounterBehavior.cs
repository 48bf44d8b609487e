/*
 * Keeps a TextBox's Tag holding a length counter in the form "count/max" and reserves room for it
 * at the right edge while the box has keyboard focus. Loaded and TextChanged both refresh the Tag,
 * so it is current before the first focus. Gaining focus sets the right padding from the
 * converter's result for that Tag, and losing focus sets it back to zero.
 */
using MILATIA.WPF.Converters;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;
using TextBox = System.Windows.Controls.TextBox;

namespace MILATIA.WPF.Behaviors
{
  public class TextBoxCounterBehavior : Behavior<TextBox>
  {
    /// <summary>
    /// One converter instance per behavior, reused on every focus change.
    /// </summary>
    private TextLengthToPixelWidthConverter textLengthToPixelWidthConverter = new TextLengthToPixelWidthConverter();

    protected override void OnAttached()
    {
      base.OnAttached();
      this.AssociatedObject.Loaded += AssociatedObject_Loaded;
      this.AssociatedObject.TextChanged += AssociatedObject_TextChanged;
      this.AssociatedObject.GotKeyboardFocus += AssociatedObject_GotKeyboardFocus;
      this.AssociatedObject.LostKeyboardFocus += AssociatedObject_LostKeyboardFocus;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
      this.AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
      this.AssociatedObject.GotKeyboardFocus -= AssociatedObject_GotKeyboardFocus;
      this.AssociatedObject.LostKeyboardFocus -= AssociatedObject_LostKeyboardFocus;
      base.OnDetaching();
    }

    private void AssociatedObject_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      if (sender is TextBox)
      {
        var senderTextBox = sender as TextBox;
        // The converter receives the Tag and the string "10" with an en-US culture. Its result is
        // cast to double, so it must return a boxed double.
        senderTextBox.Padding = new Thickness(senderTextBox.Padding.Left, senderTextBox.Padding.Top,
          (double)this.textLengthToPixelWidthConverter.Convert(new object[] { senderTextBox.Tag, "10" }, typeof(Thickness), "Double", new System.Globalization.CultureInfo("en-US")),
          senderTextBox.Padding.Bottom);
      }
    }

    private void AssociatedObject_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      if (sender is TextBox)
      {
        var senderTextBox = sender as TextBox;
        senderTextBox.Padding = new Thickness(senderTextBox.Padding.Left, senderTextBox.Padding.Top, 0, senderTextBox.Padding.Bottom);
      }
    }

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
      SetCounter(sender as TextBox);
    }

    private void AssociatedObject_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
      SetCounter(sender as TextBox);
    }

    private void SetCounter(TextBox senderTextBox)
    {
      if (senderTextBox?.Text != null)
      {
        // A MaxLength of 0 means no limit in WPF, so in that case the Tag is left as it was. For
        // example, the text "abc" with a MaxLength of 20 gives "3/20".
        if (senderTextBox?.MaxLength != 0)
        {
          senderTextBox.Tag = senderTextBox.Text.Length + "/" + senderTextBox.MaxLength;
        }
      }
    }
  }
}
