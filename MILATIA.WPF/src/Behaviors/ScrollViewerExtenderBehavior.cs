/*
 * Replaces a ScrollViewer's wheel scrolling with one line step per wheel event, whatever the size
 * of the delta, by running the ScrollBar line commands on the viewer from PreviewMouseWheel.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MILATIA.WPF.Behaviors
{
  public class ScrollViewerExtenderBehavior : Behavior<ScrollViewer>
  {
    protected override void OnAttached()
    {
      base.OnAttached();
      this.AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
      base.OnDetaching();
    }

    private void AssociatedObject_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      if (this.AssociatedObject != null)
      {
        // A Delta of zero takes the line-down branch.
        if (e.Delta > 0)
        {
          ScrollBar.LineUpCommand.Execute(null, this.AssociatedObject);
        }
        else
        {
          ScrollBar.LineDownCommand.Execute(null, this.AssociatedObject);
        }
      }
      // Marking the event handled stops the viewer's own wheel scrolling.
      e.Handled = true;
    }
  }
}
