using System;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Field
{
    /// <summary>
    /// The item property shown in a column: its name, its type and the column.
    /// </summary>
    public class TmDataGridFieldInfo
    {
        public TmDataGridFieldInfo(string propertyName, Type propertyType, TmDataGridColumn column)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            Column = column;
        }

        public string PropertyName { get; }

        public Type PropertyType { get; }

        public TmDataGridColumn Column { get; }
    }
}
