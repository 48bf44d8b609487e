using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column
{
    /// <summary>
    /// A TM data grid column showing numbers, aligned to the right.
    /// </summary>
    public class TmDataGridNumericColumn : TmDataGridColumn
    {
        public TmDataGridNumericColumn(DataGridBoundColumn source)
            : base(source)
        {
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
            ElementStyle = style;
        }
    }
}
