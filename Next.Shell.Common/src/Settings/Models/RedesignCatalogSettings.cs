/*
 * Extends the catalog settings with a session id, a shopping cart mode defaulting to 78, and a
 * selected basket export action whose key drives that mode. SessionId and the selected action are
 * excluded from XML serialization, so of the three only ShoppingCartMode is written. Equality adds
 * SessionId and ShoppingCartMode to the base comparison, and the copy constructor carries those
 * same two fields over.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Next.Shell.Common.Settings.Models
{
    [Serializable]
    public class RedesignCatalogSettings : CatalogSettings, IEquatable<RedesignCatalogSettings>, IRedesignCatalogSettings
    {
        private string sessionId;
        private int shoppingCartMode;
        private KeyValuePair<int, string> selectedBasketExportAction;

        public RedesignCatalogSettings()
        : base()
        {
            ShoppingCartMode = 78;
        }

        /// <summary>
        /// The copy leaves SelectedBasketExportAction at its default pair, while ShoppingCartMode
        /// keeps whatever mode the original holds.
        /// </summary>
        public RedesignCatalogSettings(RedesignCatalogSettings other)
            : base(other)
        {
            SessionId = other.SessionId;
            ShoppingCartMode = other.ShoppingCartMode;
        }

        [XmlIgnore]
        public string SessionId
        {
            get
            {
                return sessionId;
            }
            set
            {
                Set(ref sessionId, value);
            }
        }

        public int ShoppingCartMode
        {
            get
            {
                return shoppingCartMode;
            }
            set
            {
                Set(ref shoppingCartMode, value);
            }
        }

       [XmlIgnore]
        public KeyValuePair<int, string> SelectedBasketExportAction
        {
            get { return selectedBasketExportAction; }
            set
            {
                // The mode follows only when SetNotify returns true; for example assigning the
                // pair (3, "x") sets ShoppingCartMode to 3, and the mode can later change on its
                // own through its setter.
                if (SetNotify(ref selectedBasketExportAction, value))
                {
                    ShoppingCartMode = value.Key;
                }
            }
        }

        #region Static methods

        public static bool operator ==(RedesignCatalogSettings catalogSettings, RedesignCatalogSettings otherCatalogSettings)
        {
            if (ReferenceEquals(catalogSettings, otherCatalogSettings))
            {
                return true;
            }

            if (ReferenceEquals(catalogSettings, null))
            {
                return false;
            }

            if (ReferenceEquals(otherCatalogSettings, null))
            {
                return false;
            }

            return catalogSettings.Equals(otherCatalogSettings);
        }

        public static bool operator !=(RedesignCatalogSettings catalogSettings, RedesignCatalogSettings otherCatalogSettings)
        {
            return !(catalogSettings == otherCatalogSettings);
        }

        #endregion

        #region Public methods

        public bool Equals(RedesignCatalogSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // SessionId is compared even though XML serialization skips it, so an instance read
            // back from XML, with SessionId null, differs from one still holding a session.
            return SessionId == other.SessionId
                        && ShoppingCartMode == other.ShoppingCartMode
                   && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RedesignCatalogSettings);
        }

        /// <summary>
        /// SessionId and ShoppingCartMode stay out of the hash, which comes from the catalog base
        /// type alone.
        /// </summary>
        public override Int32 GetHashCode()
        {
            unchecked
            {
                return base.GetHashCode();
            }
        }

        protected override void OnDisposeManaged()
        {
            SessionId = null;
            base.OnDisposeManaged();
        }
        #endregion
    }
}
