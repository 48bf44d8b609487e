using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column;
using System;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort
{
    /// <summary>
    /// Base Class for all sort providers.
    /// </summary>
    public abstract class TmDataGridSortBase : ITmDataGridSort
    {
        /// <summary>
        /// Returns a fresh provider bound to another view, so the CanSort check runs again for that
        /// view.
        /// </summary>
        public abstract ITmDataGridSort CreateNew(ICollectionView view);

        protected abstract void OnSort(TmDataGridColumn column);

        private Action<TmDataGridColumn> sortAction;

        /// <summary>
        /// Picks the sort handler once; later changes to the view's CanSort are not seen by this
        /// instance.
        /// </summary>
        public TmDataGridSortBase(ICollectionView view)
        {
            this.view = view;
            // Starts as the no-op handler so a null view, or one that cannot sort, makes Sort do
            // nothing instead of throwing.
            sortAction = OnDisabledSort;

            //if the view is null or can not sort return to OnDisabledSort otherwise change to OnSort
            if (this.view?.CanSort ?? false)
                sortAction = OnSort;
        }

        /// <summary>
        /// Gets the sort action.
        /// </summary>
        /// <value>
        /// The get Action that should be called to sort.
        /// </value>
        public Action<TmDataGridColumn> SortAction => sortAction;

        public ICollectionView View => view;

        private ICollectionView view;

        /// <summary>
        /// Sorts by the specified column.
        /// </summary>
        /// <param name="column">The column.</param>
        public void Sort(TmDataGridColumn column) => SortAction.Invoke(column);

        /// <summary>
        /// Called when sort is disabled.
        /// </summary>
        /// <param name="column">The column.</param>
        protected virtual void OnDisabledSort(TmDataGridColumn column) { }
    }
}
