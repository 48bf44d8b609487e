/*
 * Selects all text in a TextBox on a triple left click, detected through ClickCount on the
 * tunnelling press; the event is not marked handled.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace MILATIA.WPF.Behaviors
{
	public class TextBoxTripleClickSelectAllBehavior : Behavior<TextBox>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
		}

		protected override void OnDetaching()
		{
			base.AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
			base.OnDetaching();
		}

		private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount == 3)
			{
				base.AssociatedObject.SelectAll();
			}
		}
	}
}
