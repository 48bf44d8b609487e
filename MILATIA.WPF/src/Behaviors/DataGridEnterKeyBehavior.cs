/*
 * Runs a command for the row item when Enter is pressed in a DataGrid cell. The PreviewKeyDown
 * handler passes the cell's DataContext to CommandEnterKeyDown if CanExecute allows it. Enter
 * pressed in a cell is always marked handled, so the grid's own Enter handling never runs.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MILATIA.WPF.Command;

namespace MILATIA.WPF.Behaviors
{
    public class DataGridEnterKeyBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty CommandEnterKeyDownProperty = DependencyProperty.Register("CommandEnterKeyDown", typeof(RelayCommand<object>), typeof(DataGridEnterKeyBehavior), new PropertyMetadata(null));

        public RelayCommand<object> CommandEnterKeyDown
        {
            get { return (RelayCommand<object>)GetValue(CommandEnterKeyDownProperty); }
            set { SetValue(CommandEnterKeyDownProperty, value); }
        }

        public void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only keys whose original source is a cell count, so Enter inside a cell's editing
            // control is left alone.
            if (e.OriginalSource is DataGridCell)
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    // A cell's DataContext is normally the row's data item, which becomes the
                    // command parameter.
                    object item = ((DataGridCell)e.OriginalSource).DataContext;
                    if ((sender is DataGrid) && CommandEnterKeyDown != null && CommandEnterKeyDown.CanExecute(item))
                    {
                        CommandEnterKeyDown.Execute(item);
                    }
                    // Handled even when the command is null or refuses to run, so Enter never
                    // reaches the grid.
                    e.Handled = true;
                }
            }
        }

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
    }
}
