/*
 * Runs a command when a DataGrid row is double-clicked. Setting the attached Command on a grid
 * builds one helper for that grid, guarded by the private Hooked flag, and its constructor
 * attaches a shared double-click handler to each row as the row loads and detaches it as the row
 * unloads. The handler reads the grid's Command at click time, so a later change of the command
 * takes effect without hooking the grid again. The clicked row's DataContext is passed to both
 * CanExecute and Execute.
 */
namespace MILATIA.WPF.Helpers
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Command;

    public class DataGridRowClickHelper : FrameworkElement
    {

        /// <summary>
        /// The handler is created once per grid and shared by every row, so the UnloadingRow hook
        /// can remove exactly the delegate that LoadingRow added.
        /// </summary>
        public DataGridRowClickHelper(DataGrid dataGrid)
        {
            var mouseClickHandler = new MouseButtonEventHandler((sender, args) =>
            {
                var dataGridRow = sender as DataGridRow;
                if (dataGridRow != null && dataGridRow.DataContext != null)
                {
                    // Only a left-button double-click on a row that is already selected goes on;
                    // rows with a null DataContext were filtered out just above.
                    if (dataGridRow.IsSelected && args.LeftButton == MouseButtonState.Pressed)
                    {
                        var cell = dataGrid.CurrentCell;

                        // When the grid has no current cell, its Column is null and nothing runs.
                        if (cell.Column != null)
                        {
                            var command = GetCommand(dataGrid);
                            if (command != null && command.CanExecute(dataGridRow.DataContext))
                            {
                                command.Execute(dataGridRow.DataContext);
                            }
                        }

                    }
                }
            });
            // Attaching on load and detaching on unload keeps a row container that is reused for
            // another item from holding two copies of the handler.
            dataGrid.LoadingRow += (s, e) => { e.Row.MouseDoubleClick += mouseClickHandler; };
            dataGrid.UnloadingRow += (s, e) => { e.Row.MouseDoubleClick -= mouseClickHandler; };
        }

        /// <summary>
        /// The first change of Command on a DataGrid builds a helper that hooks that grid's rows; the
        /// helper itself is not kept.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(RelayCommand<object>), typeof(DataGridRowClickHelper), new PropertyMetadata((o, e) => { var dataGrid = o as DataGrid; if (dataGrid != null && !(bool)dataGrid.GetValue(HookedProperty)) { dataGrid.SetValue(HookedProperty, true); new DataGridRowClickHelper(dataGrid); } }));

        /// <summary>
        /// Per-grid flag that stops the Command metadata callback from building a second helper
        /// when Command is set again.
        /// </summary>
        private static readonly DependencyProperty HookedProperty =
            DependencyProperty.RegisterAttached("Hooked", typeof(bool), typeof(DataGridRowClickHelper), new PropertyMetadata(false));

        public static RelayCommand<object> GetCommand(DependencyObject dependencyObject) => (RelayCommand<object>)dependencyObject.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject dependencyObject, RelayCommand value) => dependencyObject.SetValue(CommandProperty, value);
    }
}
