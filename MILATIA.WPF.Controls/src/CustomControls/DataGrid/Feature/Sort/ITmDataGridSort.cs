/*
 * Contract for sorting a data grid by one TmDataGridColumn, with CreateNew returning a sorter
 * bound to a given collection view.
 */
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort {

    public interface ITmDataGridSort {

        #region Public Methods

        void Sort(TmDataGridColumn column);

        ITmDataGridSort CreateNew(ICollectionView view);

        #endregion

    }
}
