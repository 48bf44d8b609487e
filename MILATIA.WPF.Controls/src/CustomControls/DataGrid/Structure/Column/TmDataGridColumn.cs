using System.Windows.Controls;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column
{
    /// <summary>
    /// A column of the TM data grid: a text column that can be made from a column declared in XAML,
    /// taking over its header, binding, sort member and width.
    /// </summary>
    public abstract class TmDataGridColumn : DataGridTextColumn
    {
        protected TmDataGridColumn()
        {
        }

        protected TmDataGridColumn(DataGridColumn source)
        {
            if (source == null)
            {
                return;
            }

            Header = source.Header;
            SortMemberPath = source.SortMemberPath;
            Width = source.Width;
            Visibility = source.Visibility;
            if (source is DataGridBoundColumn boundColumn)
            {
                Binding = boundColumn.Binding;
            }
        }
    }
}
