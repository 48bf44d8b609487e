/*
 * Makes Tab in a DataGrid move the selection down one row instead of moving focus, as long as a
 * next row exists. On the last row Tab is not handled and keeps its normal behaviour.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace MILATIA.WPF.Behaviors
{
    public class DataGridTabNavigationBehavior : Behavior<DataGrid>
    {
        #region Override methods

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        #endregion

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Example: with 3 rows, index 1 moves to 2, while index 2 gives 3 < 3 and falls
            // through; with nothing selected, index -1 gives 0 < 3, so row 0 is selected.
            if (e.Key == Key.Tab && 
                (AssociatedObject.SelectedIndex + 1) < AssociatedObject.Items?.Count)
            {
                AssociatedObject.SelectedIndex = AssociatedObject.SelectedIndex + 1;
                e.Handled = true;
            }
        }
    }
}
