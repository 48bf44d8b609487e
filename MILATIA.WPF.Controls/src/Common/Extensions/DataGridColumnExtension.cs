/*
 * Turns a stock WPF DataGridColumn into one of the library's TmDataGridColumn types. One overload
 * picks by the column's own kind and the other by the CLR type of the bound property. Text columns
 * are wrapped, the listed numeric types get a numeric column built from the bound column, and
 * anything else falls back to a new empty text column.
 */
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column;
using System.Windows.Controls;

namespace MILATIA.WPF.Controls.Common.Extensions {

    public static class DataGridColumnExtension {

        #region Public Methods

        public static TmDataGridColumn ToTmDataGridColumn(this DataGridColumn column) {
            if(column is DataGridTextColumn) {
                return new TmDataGridTextColumn(column as DataGridTextColumn);
            }
            return new TmDataGridTextColumn();
        }

        public static TmDataGridColumn ToTmDataGridColumn(this DataGridColumn column, System.Type property) {
            if(property == typeof(string)) {
                return new TmDataGridTextColumn(column as DataGridTextColumn);
            }
            // decimal, short, byte and nullable numeric types are not in this list, so they reach
            // the plain text column below.
            if(property == typeof(int) || property == typeof(uint) || property == typeof(ushort) || property == typeof(double) || property == typeof(long) || property == typeof(ulong) || property == typeof(float)) {
                return new TmDataGridNumericColumn(column as DataGridBoundColumn);
            }
            return new TmDataGridTextColumn();
        }

        #endregion

    }
}
