/*
 * Runs a plain Action, not an ICommand, when Return is pressed inside a SpinnerUC. It listens on
 * the tunnelling PreviewKeyDown, so it sees the key before the control's inner elements do.
 */
using MILATIA.WPF.UserControls;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
  public class SpinnerEnterCommandBehavior : Behavior<SpinnerUC>
  {
    public static readonly DependencyProperty CommandProperty =
      DependencyProperty.Register("Command", typeof(Action), typeof(SpinnerEnterCommandBehavior));

    /// <summary>
    /// THe <see cref="Action"/> to execute
    /// </summary>
    public Action Command
    {
      get { return (Action)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }


    protected override void OnAttached()
    {
      base.OnAttached();
      this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown; ;
      base.OnDetaching();
    }

    private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Key.Return is the same value as Key.Enter. The event is left unhandled, so the control
      // still receives the key, and a null Command is skipped.
      if (e.Key == Key.Return)
      {
        if (this.Command != null)
        {
          this.Command();
        }
      }
    }
  }
}
