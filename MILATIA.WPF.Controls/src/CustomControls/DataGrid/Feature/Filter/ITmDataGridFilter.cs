/*
 * Contract for a data grid filter. Filter takes a list of predicates over row objects, and
 * CreateNewFilter returns a filter bound to a collection view and to field infos keyed by column
 * display index.
 */
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Field;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Filter {

    public interface ITmDataGridFilter {

        #region Public Methods

        void Filter(List<Predicate<Object>> filterPredicates);

        ITmDataGridFilter CreateNewFilter(ICollectionView view, IReadOnlyDictionary<Int32, TmDataGridFieldInfo> fieldInfos);

        #endregion

    }
}
