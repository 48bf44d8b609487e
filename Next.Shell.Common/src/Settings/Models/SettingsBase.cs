/*
 * Abstract bindable base for the settings types, holding an Id, a display label id and a header
 * label. Equality and hashing use only Id and DisplayLabelId, which are also what the copy
 * constructor carries over. XML serialization writes Id but skips the two label properties.
 */
using System;
using System.Xml.Serialization;
using TM.NutShell.Common.Core.Types;

namespace Next.Shell.Common.Settings.Models
{
    [Serializable]
    public abstract class SettingsBase : Bindable, IEquatable<SettingsBase>, ISettings
    {
        #region Fields

        private string id;
        private int displayLabelId;
        private string headerLabel;
        #endregion

        #region Contructors
        protected SettingsBase()
        {
        }

        protected SettingsBase(SettingsBase other)
        {
            Id = other.Id;
            DisplayLabelId = other.DisplayLabelId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// UserSettings pairs and looks up items by this Id, so with duplicate Ids its lookups
        /// return the first match.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { SetNotify(ref id, value); }
        }


        [XmlIgnore]
        public int DisplayLabelId
        {
            get { return displayLabelId; }
            set
            { SetNotify(ref displayLabelId, value); }
        }


        /// <summary>
        /// HeaderLabel plays no part in Equals, GetHashCode or the copy constructor.
        /// </summary>
        [XmlIgnore]
        public string HeaderLabel
        {
            get { return headerLabel; }
            set { SetNotify (ref headerLabel, value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Two instances are equal when Id and DisplayLabelId match, whatever their runtime types.
        /// </summary>
        public bool Equals(SettingsBase other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Id == other.Id && DisplayLabelId == other.DisplayLabelId;
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as SettingsBase);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // A null Id hashes as 0, for example after disposal. Example: Id hash 2,
                // label 6 gives 2*397 ^ 6 = 794 ^ 6 = 796.
                return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ DisplayLabelId.GetHashCode();
            }
        }

        protected override void OnDisposeManaged()
        {
            // After this, Equals and GetHashCode still work.
            Id = null;
        }
        #endregion
    }
}
