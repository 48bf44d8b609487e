/*
 * Finds the first sort description whose PropertyName equals the given name by case-sensitive
 * ordinal comparison and copies it into the ref parameter. A null or empty collection, or no
 * match, returns false and leaves the ref value as it was.
 */
using System;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.Common.Extensions {

    public static class SortDescriptionCollectionExtension {

        #region Public Methods

        public static Boolean FindSortDescription(this SortDescriptionCollection collection, String propertyName, ref SortDescription found) {
            if(collection?.Count > 0) {
                foreach(SortDescription description in collection) {
                    if(description.PropertyName == propertyName) {
                        found = description;
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

    }
}
