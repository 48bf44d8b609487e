using System.Windows.Controls;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column
{
    /// <summary>
    /// A TM data grid column showing text.
    /// </summary>
    public class TmDataGridTextColumn : TmDataGridColumn
    {
        public TmDataGridTextColumn()
        {
        }

        public TmDataGridTextColumn(DataGridTextColumn source)
            : base(source)
        {
        }
    }
}
