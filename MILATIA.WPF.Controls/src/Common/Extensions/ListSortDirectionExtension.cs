/*
 * Steps a nullable sort direction around the three-state cycle null, Ascending, Descending.
 * GetNext moves forward and wraps Descending back to null, while GetPrevious moves backward and
 * wraps null to Descending.
 */
using MILATIA.WPF.Helpers;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.Common.Extensions {

    public static class ListSortDirectionExtension {

        #region Public Methods

        public static ListSortDirection? GetNext(this ListSortDirection? sortDirection) {
            if(sortDirection != null) {
                switch(sortDirection.Value) {
                    case ListSortDirection.Ascending:
                        return ListSortDirection.Descending;
                    case ListSortDirection.Descending:
                        return null;
                }
            }
            // Reached for null and for any enum value outside the two cases.
            return ListSortDirection.Ascending;
        }

        public static ListSortDirection? GetPrevious(this ListSortDirection? sortDirection) {
            if(sortDirection == null) {
                return ListSortDirection.Descending;
            }
            if(sortDirection.Value == ListSortDirection.Ascending) {
                return null;
            }
            // Reached for Descending and for any undefined enum value.
            return ListSortDirection.Ascending;
        }
        #endregion

    }
}
