using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Field;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Filter
{
    /// <summary>
    /// The filter engine that filters out the datagrid.
    /// </summary>
    public abstract class TmDataGridFilterBase : ITmDataGridFilter
    {

        /// <summary>
        /// Gets the search information.
        /// </summary>
        /// <value>
        /// The search information.
        /// </value>
        protected IReadOnlyDictionary<int, TmDataGridFieldInfo> FieldInformation { get; private set; }

        /// <summary>
        /// Lets callers swap in a new view or field map and get a filter with its own CanFilter
        /// check.
        /// </summary>
        public abstract ITmDataGridFilter CreateNewFilter(ICollectionView view, IReadOnlyDictionary<int, TmDataGridFieldInfo> fieldInfos);

        /// <summary>
        /// Gets the filter action.
        /// </summary>
        /// <value>
        /// Returns the function that does the filtering.
        /// </value>
        private Action<List<Predicate<object>>> filterAction;

        /// <summary>
        /// Gets the collection view.
        /// </summary>
        /// <value>
        /// The collection view to filter.
        /// </value>
        public ICollectionView View { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TmDataGridFilterBase" /> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="fieldInfos">The Search Information.</param>
        public TmDataGridFilterBase(
           ICollectionView view, 
           IReadOnlyDictionary<int, TmDataGridFieldInfo> fieldInfos)
        {
            // Keeps the view even when it cannot filter, so subclasses and callers can still reach
            // it.
            View = view;
            FieldInformation = fieldInfos;

            //if view is null or can not filter filterFunc assigned to nofilter
            filterAction =  OnNoFilter;

            //if the view is null or can not filter return to OnNoFilter, otherwise assing OnFilter
            if (View?.CanFilter ?? false)
                filterAction = OnFilter;
        }


        /// <summary>
        /// Called when predicates are added.
        /// </summary>
        /// <param name="filterTerms">The filter terms.</param>
        public abstract void OnFilter(List<Predicate<object>> filterTerms);

        /// <summary>
        /// Called when filter is disabled.
        /// </summary>
        /// <param name="filterTerms">The filter terms.</param>
        protected virtual void OnNoFilter(List<Predicate<object>> filterTerms) { }
        /// <summary>
        /// Filters with the specified predicates.
        /// </summary>
        /// <param name="filterTerms">The filters.</param>
        public void Filter(List<Predicate<object>> filterTerms) => filterAction.Invoke(filterTerms);
    }
}
