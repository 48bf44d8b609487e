/*
 * Converts vehicle records from three basket web service namespaces (BasketWebService,
 * BasketWebServiceIntegration, BasketWebServiceLive) into one XML-serializable shape for basket
 * export. Each VehicleInformation constructor copies one source record field by field. Most
 * descriptive strings fall back to "0" when blank, key numbers are numbered from 1, and engine
 * codes are rewrapped as EngineCode objects. The three source types are distinct to the compiler
 * even though the same members are read from each, so every conversion appears three times.
 * XmlSerializer needs a public parameterless constructor, and the empty constructors supply it.
 */
using Next.Shell.WebClient.BasketWebService;
using System.Linq;
using System.Xml.Serialization;

namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    /// <summary>
    /// Wraps one engine code string so that it serializes as its own element inside
    /// VehicleInformation.EngineCodes.
    /// </summary>
    [System.Serializable]
    public class EngineCode
    {
        /// <summary>
        /// VehicleInformation builds instances through this constructor with an object initializer,
        /// so Code stays null unless the source code is non-null.
        /// </summary>
        public EngineCode() { }

        /// <summary>
        /// Stores the code exactly as given, including null or whitespace; no fallback applies
        /// here.
        /// </summary>
        public EngineCode(string code)
        { Code = code; }

        public string Code { get; set; }
    }
    /// <summary>
    /// Holds one key number, its country code and a 1-based position Id; each constructor reads the
    /// same three members from a different service namespace's KeyNumber type.
    /// </summary>
    [System.Serializable]
    public class KeyNumber
    {
        public KeyNumber() { }

        /// <summary>
        /// Id is the caller's index as text, so index 3 gives "3"; keyNumber must not be null,
        /// which VehicleInformation guarantees by filtering nulls first.
        /// </summary>
        public KeyNumber(BasketWebService.KeyNumber keyNumber, int index)
        {
            Id = index.ToString();
            Number = keyNumber.Number;
            CountryCode = keyNumber.CountryCode;

        }
        /// <summary>
        /// Same mapping as the BasketWebService overload, for the integration namespace's
        /// KeyNumber; keep the three bodies in step.
        /// </summary>
        public KeyNumber(Next.Shell.WebClient.BasketWebServiceIntegration.KeyNumber keyNumber, int index)
        {
            Id = index.ToString();
            Number = keyNumber.Number;
            CountryCode = keyNumber.CountryCode;

        }
        /// <summary>
        /// Same mapping again, for the live namespace's KeyNumber; Number and CountryCode are
        /// copied without any blank-to-"0" fallback.
        /// </summary>
        public KeyNumber(Next.Shell.WebClient.BasketWebServiceLive.KeyNumber keyNumber, int index)
        {
            Id = index.ToString();
            Number = keyNumber.Number;
            CountryCode = keyNumber.CountryCode;

        }

        /// <summary>
        /// DataType "integer" declares this string as an xs:integer for XmlSerializer, so Id must
        /// hold a whole number in text form, as index.ToString() produces.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Id { get; set; }
        public string Number { get; set; }
        public string CountryCode { get; set; }


    }

    /// <summary>
    /// Flat export form of one vehicle; which of the three service record types was the source
    /// cannot be seen once an instance is built.
    /// </summary>
    [System.Serializable]
    public class VehicleInformation
    {
        public VehicleInformation() { }

        /// <summary>
        /// id defaults to 1 and is stored as text; a null vehicleInformation throws
        /// NullReferenceException at the first member read.
        /// </summary>
        public VehicleInformation(BasketWebService.OutVehicleInformation vehicleInformation, int id = 1)
        {
            // idx is captured by the KeyNumbers lambda and only advances while ToArray enumerates,
            // so the first surviving key number gets Id "1".
            var idx = 0;
            // "0" is the fallback for every blank descriptive field from CcmTax onward and for
            // AwBase.
            var defaultValue = 0.ToString();

            Id = id.ToString();
            // TypeId through HpTo are copied unchanged, so a null or blank source value stays null
            // or blank, unlike the defaulted fields below.
            this.TypeId = vehicleInformation.TypeId;
            this.Description = vehicleInformation.Description;
            this.ShortCode = vehicleInformation.ShortCode;
            this.DateFrom = vehicleInformation.DateFrom;
            this.DateTo = vehicleInformation.DateTo;
            this.KwFrom = vehicleInformation.KwFrom;
            this.KwTo = vehicleInformation.KwTo;
            this.HpFrom = vehicleInformation.HpFrom;
            this.HpTo = vehicleInformation.HpTo;
            // IsNullOrWhiteSpace treats null, "" and "   " alike and substitutes "0"; a non-blank
            // value such as " 4 " is kept untrimmed.
            this.CcmTax = string.IsNullOrWhiteSpace(vehicleInformation.CcmTax) ? defaultValue : vehicleInformation.CcmTax;
            this.CcmTechnical = string.IsNullOrWhiteSpace(vehicleInformation.CcmTechincal) ? defaultValue : vehicleInformation.CcmTechincal;
            this.Liter = string.IsNullOrWhiteSpace(vehicleInformation.Liter) ? defaultValue : vehicleInformation.Liter;
            this.Cylinder = string.IsNullOrWhiteSpace(vehicleInformation.Cylinder) ? defaultValue : vehicleInformation.Cylinder;
            this.ABS = string.IsNullOrWhiteSpace(vehicleInformation.ABS) ? defaultValue : vehicleInformation.ABS;
            this.VehicleMode = string.IsNullOrWhiteSpace(vehicleInformation.VehicleMode) ? defaultValue : vehicleInformation.VehicleMode;
            this.EngineMode = string.IsNullOrWhiteSpace(vehicleInformation.EngineMode) ? defaultValue : vehicleInformation.EngineMode;
            this.DriveType = string.IsNullOrWhiteSpace(vehicleInformation.DriveType) ? defaultValue : vehicleInformation.DriveType;
            this.ASR = string.IsNullOrWhiteSpace(vehicleInformation.ASR) ? defaultValue : vehicleInformation.ASR;
            this.BreakSystem = string.IsNullOrWhiteSpace(vehicleInformation.BreakSystem) ? defaultValue : vehicleInformation.BreakSystem;
            this.BreakType = string.IsNullOrWhiteSpace(vehicleInformation.BreakType) ? defaultValue : vehicleInformation.BreakType;
            this.FuelType = string.IsNullOrWhiteSpace(vehicleInformation.FuelType) ? defaultValue : vehicleInformation.FuelType;
            this.CatalystType = string.IsNullOrWhiteSpace(vehicleInformation.CatalystType) ? defaultValue : vehicleInformation.CatalystType;
            this.TranmissionType = string.IsNullOrWhiteSpace(vehicleInformation.TranmissionType) ? defaultValue : vehicleInformation.TranmissionType;
            this.BodyType = string.IsNullOrWhiteSpace(vehicleInformation.BodyType) ? defaultValue : vehicleInformation.BodyType;
            this.Type = string.IsNullOrWhiteSpace(vehicleInformation.Type) ? defaultValue : vehicleInformation.Type;

            // Nulls are filtered before ++idx runs, so numbering has no gaps: source [A, null, B]
            // yields Ids "1" and "2"; a null source array leaves KeyNumbers null rather than
            // empty.
            this.KeyNumbers = vehicleInformation.keyNumbers?.Where(k => k != null).Select(k => new KeyNumber(k, ++idx)).ToArray();
            // Null entries are skipped, but an entry whose Code is null still produces an
            // EngineCode; a null source array leaves EngineCodes null.
            this.EngineCodes = vehicleInformation.EngineCodes?.Where(k => k != null).Select(k => new EngineCode() { Code = k.Code }).ToArray();
            // AwBase is assigned after the arrays but uses the same "0" fallback as the other
            // descriptive fields.
            this.AwBase = string.IsNullOrWhiteSpace(vehicleInformation.AwBase) ? defaultValue : vehicleInformation.AwBase;
        }

        /// <summary>
        /// Mirror of the BasketWebService constructor for the integration namespace's record; any
        /// change to field mapping or defaults must be repeated in all three constructors.
        /// </summary>
        public VehicleInformation(Next.Shell.WebClient.BasketWebServiceIntegration.OutVehicleInformation vehicleInformation, int id = 1)
        {
            var idx = 0;
            var defaultValue = 0.ToString();

            Id = id.ToString();
            this.TypeId = vehicleInformation.TypeId;
            this.Description = vehicleInformation.Description;
            this.ShortCode = vehicleInformation.ShortCode;
            this.DateFrom = vehicleInformation.DateFrom;
            this.DateTo = vehicleInformation.DateTo;
            this.KwFrom = vehicleInformation.KwFrom;
            this.KwTo = vehicleInformation.KwTo;
            this.HpFrom = vehicleInformation.HpFrom;
            this.HpTo = vehicleInformation.HpTo;
            this.CcmTax = string.IsNullOrWhiteSpace(vehicleInformation.CcmTax) ? defaultValue : vehicleInformation.CcmTax;
            this.CcmTechnical = string.IsNullOrWhiteSpace(vehicleInformation.CcmTechincal) ? defaultValue : vehicleInformation.CcmTechincal;
            this.Liter = string.IsNullOrWhiteSpace(vehicleInformation.Liter) ? defaultValue : vehicleInformation.Liter;
            this.Cylinder = string.IsNullOrWhiteSpace(vehicleInformation.Cylinder) ? defaultValue : vehicleInformation.Cylinder;
            this.ABS = string.IsNullOrWhiteSpace(vehicleInformation.ABS) ? defaultValue : vehicleInformation.ABS;
            this.VehicleMode = string.IsNullOrWhiteSpace(vehicleInformation.VehicleMode) ? defaultValue : vehicleInformation.VehicleMode;
            this.EngineMode = string.IsNullOrWhiteSpace(vehicleInformation.EngineMode) ? defaultValue : vehicleInformation.EngineMode;
            this.DriveType = string.IsNullOrWhiteSpace(vehicleInformation.DriveType) ? defaultValue : vehicleInformation.DriveType;
            this.ASR = string.IsNullOrWhiteSpace(vehicleInformation.ASR) ? defaultValue : vehicleInformation.ASR;
            this.BreakSystem = string.IsNullOrWhiteSpace(vehicleInformation.BreakSystem) ? defaultValue : vehicleInformation.BreakSystem;
            this.BreakType = string.IsNullOrWhiteSpace(vehicleInformation.BreakType) ? defaultValue : vehicleInformation.BreakType;
            this.FuelType = string.IsNullOrWhiteSpace(vehicleInformation.FuelType) ? defaultValue : vehicleInformation.FuelType;
            this.CatalystType = string.IsNullOrWhiteSpace(vehicleInformation.CatalystType) ? defaultValue : vehicleInformation.CatalystType;
            this.TranmissionType = string.IsNullOrWhiteSpace(vehicleInformation.TranmissionType) ? defaultValue : vehicleInformation.TranmissionType;
            this.BodyType = string.IsNullOrWhiteSpace(vehicleInformation.BodyType) ? defaultValue : vehicleInformation.BodyType;
            this.Type = string.IsNullOrWhiteSpace(vehicleInformation.Type) ? defaultValue : vehicleInformation.Type;

            // Same gap-free numbering as the other overloads; idx is local to this call, so every
            // VehicleInformation restarts key numbering at 1.
            this.KeyNumbers = vehicleInformation.keyNumbers?.Where(k => k != null).Select(k => new KeyNumber(k, ++idx)).ToArray();
            this.EngineCodes = vehicleInformation.EngineCodes?.Where(k => k != null).Select(k => new EngineCode() { Code = k.Code }).ToArray();
            this.AwBase = string.IsNullOrWhiteSpace(vehicleInformation.AwBase) ? defaultValue : vehicleInformation.AwBase;
        }

        /// <summary>
        /// Mirror of the BasketWebService constructor for the live namespace's record, with
        /// identical defaults and numbering.
        /// </summary>
        public VehicleInformation(Next.Shell.WebClient.BasketWebServiceLive.OutVehicleInformation vehicleInformation, int id = 1)
        {
            var idx = 0;
            var defaultValue = 0.ToString();

            Id = id.ToString();
            this.TypeId = vehicleInformation.TypeId;
            this.Description = vehicleInformation.Description;
            this.ShortCode = vehicleInformation.ShortCode;
            this.DateFrom = vehicleInformation.DateFrom;
            this.DateTo = vehicleInformation.DateTo;
            this.KwFrom = vehicleInformation.KwFrom;
            this.KwTo = vehicleInformation.KwTo;
            this.HpFrom = vehicleInformation.HpFrom;
            this.HpTo = vehicleInformation.HpTo;
            this.CcmTax = string.IsNullOrWhiteSpace(vehicleInformation.CcmTax) ? defaultValue : vehicleInformation.CcmTax;
            this.CcmTechnical = string.IsNullOrWhiteSpace(vehicleInformation.CcmTechincal) ? defaultValue : vehicleInformation.CcmTechincal;
            this.Liter = string.IsNullOrWhiteSpace(vehicleInformation.Liter) ? defaultValue : vehicleInformation.Liter;
            this.Cylinder = string.IsNullOrWhiteSpace(vehicleInformation.Cylinder) ? defaultValue : vehicleInformation.Cylinder;
            this.ABS = string.IsNullOrWhiteSpace(vehicleInformation.ABS) ? defaultValue : vehicleInformation.ABS;
            this.VehicleMode = string.IsNullOrWhiteSpace(vehicleInformation.VehicleMode) ? defaultValue : vehicleInformation.VehicleMode;
            this.EngineMode = string.IsNullOrWhiteSpace(vehicleInformation.EngineMode) ? defaultValue : vehicleInformation.EngineMode;
            this.DriveType = string.IsNullOrWhiteSpace(vehicleInformation.DriveType) ? defaultValue : vehicleInformation.DriveType;
            this.ASR = string.IsNullOrWhiteSpace(vehicleInformation.ASR) ? defaultValue : vehicleInformation.ASR;
            this.BreakSystem = string.IsNullOrWhiteSpace(vehicleInformation.BreakSystem) ? defaultValue : vehicleInformation.BreakSystem;
            this.BreakType = string.IsNullOrWhiteSpace(vehicleInformation.BreakType) ? defaultValue : vehicleInformation.BreakType;
            this.FuelType = string.IsNullOrWhiteSpace(vehicleInformation.FuelType) ? defaultValue : vehicleInformation.FuelType;
            this.CatalystType = string.IsNullOrWhiteSpace(vehicleInformation.CatalystType) ? defaultValue : vehicleInformation.CatalystType;
            this.TranmissionType = string.IsNullOrWhiteSpace(vehicleInformation.TranmissionType) ? defaultValue : vehicleInformation.TranmissionType;
            this.BodyType = string.IsNullOrWhiteSpace(vehicleInformation.BodyType) ? defaultValue : vehicleInformation.BodyType;
            this.Type = string.IsNullOrWhiteSpace(vehicleInformation.Type) ? defaultValue : vehicleInformation.Type;

            // Each KeyNumber overload chosen here is the one taking the live namespace's
            // KeyNumber, resolved by the element type of keyNumbers.
            this.KeyNumbers = vehicleInformation.keyNumbers?.Where(k => k != null).Select(k => new KeyNumber(k, ++idx)).ToArray();
            this.EngineCodes = vehicleInformation.EngineCodes?.Where(k => k != null).Select(k => new EngineCode() { Code = k.Code }).ToArray();
            this.AwBase = string.IsNullOrWhiteSpace(vehicleInformation.AwBase) ? defaultValue : vehicleInformation.AwBase;
        }

        /// <summary>
        /// Comes from the constructor's id argument, by default "1", and is declared xs:integer
        /// like KeyNumber.Id.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Id { get; set; }
        /// <summary>
        /// TypeId through HpTo can be null after construction because no fallback is applied to
        /// them.
        /// </summary>
        public string TypeId { get; set; }
        public string Description { get; set; }
        public string ShortCode { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string KwFrom { get; set; }
        public string KwTo { get; set; }
        public string HpFrom { get; set; }
        public string HpTo { get; set; }
        /// <summary>
        /// After any of the three constructors, CcmTax through Type are never null or blank, though
        /// the public setters can still change that.
        /// </summary>
        public string CcmTax { get; set; }
        public string CcmTechnical { get; set; }
        public string Liter { get; set; }
        public string Cylinder { get; set; }
        public string ABS { get; set; }
        public string VehicleMode { get; set; }
        public string EngineMode { get; set; }
        public string DriveType { get; set; }
        public string ASR { get; set; }
        public string BreakSystem { get; set; }
        public string BreakType { get; set; }
        public string FuelType { get; set; }
        public string CatalystType { get; set; }
        public string TranmissionType { get; set; }
        public string BodyType { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// XmlArrayItem names each element inside the array, so the XML nests KeyNumbers items
        /// within a KeyNumbers wrapper; a null array is left out of the output.
        /// </summary>
        [XmlArrayItem("KeyNumbers")]
        public KeyNumber[] KeyNumbers { get; set; }
        /// <summary>
        /// Same nesting for engine codes: each EngineCode is written as an EngineCodes item inside
        /// the EngineCodes wrapper.
        /// </summary>
        [XmlArrayItem("EngineCodes")]
        public EngineCode[] EngineCodes { get; set; }
        /// <summary>
        /// Holds "0" when the source AwBase was blank.
        /// </summary>
        public string AwBase { get; set; }
    }
}
