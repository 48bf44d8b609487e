/*
 * Asynchronous sort contract keyed by member name and current nullable direction, whose CreateNew
 * binds a sorter to a view with a default direction.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort {

    public interface ITmDataGridSortAsync {

        #region Public Methods

        Task Sort(string sortMember, ListSortDirection? current, bool configureAwait);

        ITmDataGridSortAsync CreateNew(ICollectionView view, ListSortDirection? defaultSortDirection);

        #endregion

    }
}
