/*
 * Holds the application-wide options as a bindable, serializable settings object whose setters go
 * through the Set helper inherited via SettingsBase. A new instance gets a fresh GUID Id, a new
 * ProxySettings, a language id looked up from the current UI culture, display label 6 and cache
 * clearing on. The copy constructor rebuilds the same state from another instance with its own
 * ProxySettings. Equality compares the option values, the proxy and the base Id and label, while
 * hashing is left to SettingsBase; disposal releases the proxy before the base clears the Id.
 */
using System;
using System.Globalization;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Translations;

namespace Next.Shell.Common.Settings.Models
{
    [Serializable]
    public class GeneralSettings : SettingsBase, IEquatable<GeneralSettings>, IGeneralSettings
    {
        #region Fields

        private short languageId;
        private bool isControlFileLoadEnabled;
        private bool isKdNameSwitched;
        private bool isNatCodeSearchEnabled;
        private bool isDeleteNameCommaEnabled;
        private bool isClearCacheEnabled;
        private EEncoding orderEncoding;
        private ProxySettings proxy;
        private bool hideIncludedWorks;
        /// <summary>
        /// A public field, so assigning it does not go through Set; neither it nor StartupTrigger
        /// is compared by Equals, though the copy constructor copies both.
        /// </summary>
        public string NewsFileCheckSum;

        #endregion

        #region Constructors

        public GeneralSettings()
        {
            // Each default-built instance gets its own GUID, and SettingsBase.Equals compares Id,
            // so two fresh GeneralSettings objects do not compare equal even with identical
            // options.
            Id = Guid.NewGuid().ToString();
            Proxy = new ProxySettings();

            // The two-letter ISO name of the UI culture, for example "de" under a de-DE culture,
            // is what GetLangaugeId turns into the stored id.
            LanguageId = LanguageManager.Instance.GetLangaugeId(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            DisplayLabelId = 6;
            IsClearCacheEnabled = true;
        }

        /// <summary>
        /// base(other) already brings over Id and DisplayLabelId, so the copy shares the original's
        /// Id and passes the base part of Equals.
        /// </summary>
        public GeneralSettings(GeneralSettings other)
            : base(other)
        {
            //Deep copy of the proxy settings object:
            this.Proxy = new ProxySettings(other.Proxy);

            IsControlFileLoadEnabled = other.IsControlFileLoadEnabled;
            IsNatCodeSearchEnabled = other.IsNatCodeSearchEnabled;
            IsKdNameSwitched = other.IsKdNameSwitched;
            IsDeleteNameCommaEnabled = other.IsDeleteNameCommaEnabled;
            LanguageId = other.LanguageId;
            DisplayLabelId = other.DisplayLabelId;
            OrderEncoding = other.OrderEncoding;
            HideIncludedWorks = other.HideIncludedWorks;
            IsClearCacheEnabled = other.IsClearCacheEnabled;
            StartupTrigger = other.StartupTrigger;
            NewsFileCheckSum = other.NewsFileCheckSum;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// The reference check first makes null == null true; after it a single null side gives
        /// false, so Equals is reached only with two non-null instances.
        /// </summary>
        public static bool operator ==(GeneralSettings settings, GeneralSettings otherSettings)
        {
            if (ReferenceEquals(settings, otherSettings))
            {
                return true;
            }

            if (ReferenceEquals(settings, null))
            {
                return false;
            }

            if (ReferenceEquals(otherSettings, null))
            {
                return false;
            }

            return settings.Equals(otherSettings);
        }

        public static bool operator !=(GeneralSettings settings, GeneralSettings otherSettings)
        {
            return !(settings == otherSettings);
        }

        #endregion

        public string StartupTrigger { get;set; }

        #region Properties

        public short LanguageId
        {
            get { return languageId; }
            set { Set(ref languageId, value); }
        }

        public bool IsControlFileLoadEnabled
        {
            get
            {
                return isControlFileLoadEnabled;
            }
            set
            {
                Set(ref isControlFileLoadEnabled, value);
            }
        }

        public bool IsNatCodeSearchEnabled
        {
            get { return isNatCodeSearchEnabled; }
            set { Set(ref isNatCodeSearchEnabled, value); }
        }

        public bool IsKdNameSwitched
        {
            get { return isKdNameSwitched; }
            set { Set(ref isKdNameSwitched, value); }
        }

        public bool IsDeleteNameCommaEnabled
        {
            get { return isDeleteNameCommaEnabled; }
            set { Set(ref isDeleteNameCommaEnabled, value); }
        }

        public bool IsClearCacheEnabled
        {
            get { return isClearCacheEnabled; }
            set { Set(ref isClearCacheEnabled, value); }
        }

        public EEncoding OrderEncoding
        {
            get
            {
                return orderEncoding;
            }
            set
            {
                Set(ref orderEncoding, value);
            }
        }

        public bool HideIncludedWorks
        {
            get
            {
                return hideIncludedWorks;
            }
            set
            {
                Set(ref hideIncludedWorks, value);
            }
        }

        public ProxySettings Proxy
        {
            get
            {
                return proxy;
            }
            set
            {
                Set(ref proxy, value);
            }
        }
        #endregion

        #region Public methods

        public bool Equals(GeneralSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Id and DisplayLabelId are checked last through base.Equals; the proxy comparison
            // calls Equals on this instance's ProxySettings.
            return IsControlFileLoadEnabled == other.IsControlFileLoadEnabled
                   && IsNatCodeSearchEnabled == other.IsNatCodeSearchEnabled
                   && IsKdNameSwitched == other.IsKdNameSwitched
                   && IsDeleteNameCommaEnabled == other.IsDeleteNameCommaEnabled
                   && Proxy.Equals(other.Proxy)
                   && OrderEncoding == other.OrderEncoding
                   && HideIncludedWorks == other.HideIncludedWorks
                   && IsClearCacheEnabled == other.IsClearCacheEnabled
                   && LanguageId == other.LanguageId
                    && base.Equals(other);
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as GeneralSettings);
        }

        /// <summary>
        /// Only the base Id and DisplayLabelId feed the hash; since Equals also requires
        /// base.Equals, equal instances still share a hash.
        /// </summary>
        public override Int32 GetHashCode()
        {
            unchecked
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// The proxy is disposed and dropped before the base call clears Id, so the option fields
        /// keep their values after disposal.
        /// </summary>
        protected override void OnDisposeManaged()
        {
            this.Proxy?.Dispose();
            this.Proxy = null;
            base.OnDisposeManaged();
        }
        #endregion
    }
}
