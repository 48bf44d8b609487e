/*
 * Holds catalog login and DMS selection settings as a serializable object built on SettingsBase.
 * Persisted values go through Set, while the XmlIgnore flags, lookup dictionaries and selected
 * pair use SetNotify and stay out of XML. The copy constructor carries persisted values across and
 * gives the copy its own credentials list. Equality compares persisted values, decrypting both
 * passwords before comparing them, and the hash code comes only from the base. Disposal clears the
 * login and DMS strings before base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Next.Shell.Common.Settings.Data.Login;
using TM.Protect.ProtectAPI;

namespace Next.Shell.Common.Settings.Models
{
  [Serializable]
  public class CatalogSettings : SettingsBase, IEquatable<CatalogSettings>, ICatalogSettings
  {
    private short languageId;
    private bool isAutoLoginEnabled;
    private string selectedSystemUrl;
    private string user;
    private string password;
    private string customerNumber;
    private int? traderId;
    private string selectedDms;
    private string dmsProgramPath;
    private bool hasCustomerNumber;
    private bool hasTraderId;
    private bool isDmsVisible;
    private bool isRedesign;
    private KeyValuePair<string, string> selectedDmsKeyValue;

    /// <summary>
    /// Initialized so callers can add entries without a null check; this list is not compared in
    /// Equals and not cleared on dispose.
    /// </summary>
    public List<LoginData> SavedLoginCredentials { get; set; } = new List<LoginData>();
    #region Constructors

    public CatalogSettings() : base()
    {
      // New instances start with language id 1 rather than the default 0.
      LanguageId = 1;
    }

    /// <summary>
    /// Only persisted values are copied; HasTraderId, HasCustomerNumber, IsDmsVisible, IsRedesign,
    /// SystemUrl, Dms and SelectedDmsKeyValue keep their defaults in the copy.
    /// </summary>
    public CatalogSettings(CatalogSettings other) : base(other)
    {
      CustomerNumber = other.CustomerNumber;
      LanguageId = other.LanguageId;
      IsAutoLoginEnabled = other.IsAutoLoginEnabled;
      Password = other.Password;
      SelectedSystemUrl = other.SelectedSystemUrl;
      TraderId = other.TraderId;
      User = other.User;
      SelectedDms = other.SelectedDms;
      DmsProgramPath = other.DmsProgramPath;
      // A new list, so adding or removing entries on the copy leaves the source list unchanged,
      // though both lists hold the same LoginData objects.
      SavedLoginCredentials = new List<LoginData>(other.SavedLoginCredentials);
    }

    #endregion

    #region Properties

    public short LanguageId
    {
      get => languageId;
      set => Set(ref languageId, value);
    }

    public bool IsAutoLoginEnabled
    {
      get => isAutoLoginEnabled;
      set => Set(ref isAutoLoginEnabled, value);
    }

    public string SelectedSystemUrl
    {
      get => selectedSystemUrl;
      set => Set(ref selectedSystemUrl, value);
    }

    public string User
    {
      get => user;
      set => Set(ref user, value);
    }

    public string Password
    {
      get => password;
      set => Set(ref password, value);
    }

    public string CustomerNumber
    {
      get => customerNumber;
      set => Set(ref customerNumber, value);
    }

    public int? TraderId
    {
      get => traderId;
      set => Set(ref traderId, value);
    }

    public string SelectedDms
    {
      get => selectedDms;
      set => Set(ref selectedDms, value);
    }

    /// <summary>
    /// Gets or sets the custom path that should be used to launch the DMS program.
    /// </summary>
    /// <value>
    /// The DMS program path.
    /// </value>
    public string DmsProgramPath
    {
      get => dmsProgramPath;
      set => Set(ref dmsProgramPath, value);
    }

    /// <summary>
    /// Indicates if the current selected system has trader id.
    /// </summary>
    [XmlIgnore]
    public bool HasTraderId
    {
      get => hasTraderId;
      set => SetNotify(ref hasTraderId, value);
    }

    /// <summary>
    /// Indicates if the current selected system has customer number.
    /// </summary>
    [XmlIgnore]
    public bool HasCustomerNumber
    {
      get => hasCustomerNumber;
      set => SetNotify(ref hasCustomerNumber, value);
    }

    [XmlIgnore]
    public bool IsDmsVisible
    {
      get => isDmsVisible;
      set => SetNotify(ref isDmsVisible, value);
    }

    /// <summary>
    ///   <c>true</c> if the redesign of the main app was activated and version used; otherwise, <c>false</c>.
    /// </summary>
    [XmlIgnore]
    public bool IsRedesign
    {
      get => isRedesign;
      set => SetNotify(ref isRedesign, value);
    }

    [XmlIgnore]
    public IDictionary<string, string> SystemUrl { get; set; }

    [XmlIgnore]
    public IDictionary<string, string> Dms { get; set; }

    [XmlIgnore]
    public KeyValuePair<string, string> SelectedDmsKeyValue
    {
      get => selectedDmsKeyValue;
      set
      {
        // SelectedDms is updated only when SetNotify returns true, so the persisted SelectedDms
        // follows the pair's key while the pair's value is not persisted.
        if (SetNotify(ref selectedDmsKeyValue, value))
        {
          SelectedDms = value.Key;
        }
      }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Both null, or the same instance, gives true; one null side gives false before Equals is
    /// reached, so neither operand is dereferenced when null.
    /// </summary>
    public static bool operator ==(CatalogSettings catalogSettings, CatalogSettings otherCatalogSettings)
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

    public static bool operator !=(CatalogSettings catalogSettings, CatalogSettings otherCatalogSettings)
    {
      return !(catalogSettings == otherCatalogSettings);
    }

    #endregion

    #region IEquatable implementation

    /// <summary>
    /// The XmlIgnore members and SavedLoginCredentials play no part here, so two objects differing
    /// only in those compare equal.
    /// </summary>
    public bool Equals(CatalogSettings other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // Passwords are decrypted with the current-user scope on every comparison and the plain
      // results compared, so the stored encrypted text itself is never compared directly.
      return CustomerNumber == other.CustomerNumber &&
             LanguageId == other.LanguageId &&
             IsAutoLoginEnabled == other.IsAutoLoginEnabled &&
             ProtectionService.DecryptInMemoryData(Password, null, DataProtectionScope.CurrentUser) == ProtectionService.DecryptInMemoryData(other.Password, null, DataProtectionScope.CurrentUser) &&
             SelectedSystemUrl == other.SelectedSystemUrl &&
             TraderId == other.TraderId &&
             User == other.User &&
             SelectedDms == other.SelectedDms &&
             DmsProgramPath == other.DmsProgramPath &&
             base.Equals(other);
    }

    #endregion

    #region Base class overrides

    public override bool Equals(object obj)
    {
      return Equals(obj as CatalogSettings);
    }

    /// <summary>
    /// Any two equal settings also pass base.Equals, so reusing the base hash keeps equal objects
    /// on equal hashes as long as the base holds that rule.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Clearing goes through the property setters, so it is done here before base.OnDisposeManaged
    /// runs its own cleanup.
    /// </summary>
    protected override void OnDisposeManaged()
    {
      SelectedSystemUrl = null;
      User = null;
      Password = null;
      CustomerNumber = null;
      TraderId = null;
      SelectedDms = null;
      DmsProgramPath = null;

      base.OnDisposeManaged();
    }

    #endregion
  }
}
