using System.Windows.Controls.Primitives;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column.Header
{
    /// <summary>
    /// The header of a TM data grid column; its Content is the TextBlock with the column's label.
    /// </summary>
    public class TmDataGridColumnHeader : DataGridColumnHeader
    {
        public override string ToString()
        {
            return (Content as System.Windows.Controls.TextBlock)?.Text ?? Content?.ToString();
        }
    }
}
