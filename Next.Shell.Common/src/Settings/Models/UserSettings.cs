/*
 * Holds the user's settings objects in one list and offers lookups by exact type, by Id, or both.
 * The copy constructor clones each item through the copy constructor matching its runtime type, so
 * the new list holds separate objects with the same Ids. Equality pairs items by Id and compares
 * each pair with the item's own Equals override, while the hash folds the Ids in list order.
 * Disposal disposes every item, then empties and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TM.NutShell.Common.Core.Types;

namespace Next.Shell.Common.Settings.Models
{
   [Serializable]
    public class UserSettings : Bindable, IEquatable<UserSettings>
    {
        private List<SettingsBase> collection;
        #region Constructors

        public UserSettings()
        {
            Collection = new List<SettingsBase>();
        }

        public UserSettings(UserSettings other)
            : this()
        {
            foreach (SettingsBase item in other.Collection)
            {
                SettingsBase clone;

                if (item is GeneralSettings)
                {
                    clone = new GeneralSettings(item as GeneralSettings);
                }
                else
                {
                    // This test must come before the CatalogSettings fallback: a
                    // RedesignCatalogSettings is also a CatalogSettings, and copying it as one
                    // would lose SessionId and ShoppingCartMode.
                    if (item is RedesignCatalogSettings)
                    {
                        clone = new RedesignCatalogSettings(item as RedesignCatalogSettings);
                    }
                    else
                    {
                        // Every item that is neither a GeneralSettings nor a
                        // RedesignCatalogSettings goes to the CatalogSettings copy constructor.
                        clone = new CatalogSettings(item as CatalogSettings);
                    }
                }
               Collection.Add(clone);
            }
        }

        #endregion

        #region Properties

        public List<SettingsBase> Collection
        {
            get
            {
                return collection;
            }
            set
            {
                Set(ref collection, value);
            }
        }

        #endregion

        public static bool operator ==(UserSettings userSettings1, UserSettings userSettings2)
        {
            if (ReferenceEquals(userSettings1, userSettings2))
            {
                return true;
            }

            if (ReferenceEquals(userSettings1, null))
            {
                return false;
            }

            if (ReferenceEquals(userSettings2, null))
            {
                return false;
            }

            return userSettings1.Equals(userSettings2);
        }

        public static bool operator !=(UserSettings userSettings1, UserSettings userSettings2)
        {
            return !(userSettings1 == userSettings2);
        }

        #region Public methods

        public bool Equals(UserSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Differing counts, say 2 against 3, end the comparison at once.
            if (Collection.Count != other.Collection.Count)
            {
                return false;
            }

            // Both collections hold the same number of items, so an item present only in other
            // leaves some item of this collection unmatched. Passing an object calls the most
            // derived Equals override of each item.
            foreach (SettingsBase item in Collection)
            {
                // When no item in other has this Id, the objects are not equal.
                object otherSettings = other.Collection.FirstOrDefault(s => s.Id == item.Id);

                // With duplicate Ids in other, each item is checked only against the first of
                // them.
                if (otherSettings == null || !item.Equals(otherSettings))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as UserSettings);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                Int32 hashCode = 0;

                foreach (SettingsBase settings in Collection)
                {
                    // Example: Id hashes 2 then 5 give 0*397 ^ 2 = 2, then 2*397 ^ 5 = 794 ^ 5 =
                    // 799; an empty list hashes to 0, and the result depends on list order.
                    hashCode = (hashCode * 397) ^ settings.Id.GetHashCode();
                }

                return hashCode;
            }
        }

        /// <summary>
        /// The match is on the exact runtime type, so GetSettings&lt;CatalogSettings&gt; skips
        /// RedesignCatalogSettings items; First throws InvalidOperationException when nothing
        /// matches.
        /// </summary>
        public T GetSettings<T>() where T : SettingsBase
        {
            return (T)Collection.First(s => s.GetType() == typeof(T));
        }

        public object GetSettings(string id)
        {
            // Returns the first item with that Id as object, throwing InvalidOperationException
            // when none has it.
            SettingsBase baseSettings = Collection.First(s => s.Id == id);
            return baseSettings;
        }

        public T GetSettings<T>(string id) where T : SettingsBase
        {
            return (T)Collection.First(s => s.GetType() == typeof(T) && s.Id == id);
        }

        /// <summary>
        /// Each item's own disposal clears its Id; afterwards Collection is null.
        /// </summary>
        protected override void OnDisposeManaged()
        {
            foreach (var set in Collection)
            {
                set.Dispose();
            }

            Collection.Clear();
            Collection = null;
        }
        #endregion
    }
}
