/*
 * Extension methods over a DataGrid's column collection. One asserts at design time that every
 * column is a TmDataGridColumn. Another maps each such column's display index to field info about
 * the source property it sorts on, using ItemPropertyInfoExtension.GetPropertyInfo to match
 * SortMemberPath by name. A third resets every column's sort direction from a single new value via
 * ListSortDirectionExtension.GetPrevious.
 */
using MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Filter;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Field;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MILATIA.WPF.Helpers;
using System.Windows.Controls;

namespace MILATIA.WPF.Controls.Common.Extensions {
    public static class DataGridColumnsExtension {

        #region Public Methods

        /// <remarks>Used only in the XAML design view.</remarks>
        public static void ValidateColumns(this ObservableCollection<DataGridColumn> columns) {
            if(columns?.Count > 0) {
                foreach(var col in columns) {
                    DevHelper.DoAssert(@"Column is not a valid TmDataGridColumn", col is TmDataGridColumn);
                }
            }
        }

        /// <summary>
        /// A null source returns null, while no columns returns an empty dictionary. Keys are
        /// DisplayIndex, so two columns sharing an index keep only the later one.
        /// </summary>
        public static Dictionary<int, TmDataGridFieldInfo> GetFieldInfos(this ObservableCollection<DataGridColumn> columns, IEnumerable source) {
            if(source == null) {
                return null;
            }

            Dictionary<int, TmDataGridFieldInfo> fieldInfos = new Dictionary<int, TmDataGridFieldInfo>();

            if(columns?.Count > 0) {
                TmDataGridColumn tmColumn = null;
                ItemPropertyInfo property = null;
                foreach(DataGridColumn column in columns) {
                    if(column is TmDataGridColumn) {
                        tmColumn = column as TmDataGridColumn;
                        // The source must implement IItemProperties, such as a collection view, or
                        // this cast throws. Columns whose SortMemberPath matches no item property
                        // are left out of the result.
                        if(((IItemProperties)source)?.ItemProperties.GetPropertyInfo(tmColumn.SortMemberPath, ref property) == true) {
                            fieldInfos[tmColumn.DisplayIndex] = new TmDataGridFieldInfo(property.Name, property.PropertyType, tmColumn);
                        }
                    }
                }
            }

            return fieldInfos;
        }

        public static void SetColumnSortDirections(this ObservableCollection<DataGridColumn> columns, ListSortDirection? newSortDirection) {
            if(newSortDirection != null) {
                // Every column gets the direction before the new one, not the new one itself. For
                // example, Ascending gives null and clears the glyphs, and Descending gives
                // Ascending. A null argument leaves the columns untouched.
                ListSortDirection? previousSortDirection = newSortDirection.GetPrevious();
                foreach(DataGridColumn column in columns) {
                    column.SortDirection = previousSortDirection;
                }
            }
        }

        #endregion

    }
}
