/*
 * Finds the first item property whose name equals the given one, by case-sensitive ordinal
 * comparison, and hands it back through the ref parameter. An empty name, a null or empty
 * collection, or no match returns false and leaves the ref value unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.Common.Extensions {
    public static class ItemPropertyInfoExtension {

        #region Public Methods

        public static Boolean GetPropertyInfo(this IReadOnlyCollection<ItemPropertyInfo> properties, String name, ref ItemPropertyInfo propertyInfo) {
            if(String.IsNullOrEmpty(name) == false && properties?.Count > 0) {
                foreach(ItemPropertyInfo property in properties) {
                    if(property.Name == name) {
                        propertyInfo = property;
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

    }
}
