namespace Next.Shell.WebClient.BasketWebServiceIntegration {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutBasketRepairTimesIncludedWork {
        
        private long vKNIDNRField;
        
        private string aWNRField;
        
        private int aWWERTField;

        private short bERECHNUNGField;

        private int vAWIDNRField;

        private short vSORTNRField;

        private string dIRECTIONField;

        private short cALCSTATEField;
        
        private string aWBEZField;
        
        private int cALCAWField;
        
        private short aNZEIGEField;
        
        private int kTYPNRField;
        
        /// <remarks/>
        public long VKNIDNR {
            get {
                return this.vKNIDNRField;
            }
            set {
                this.vKNIDNRField = value;
            }
        }
        
        /// <remarks/>
        public string AWNR {
            get {
                return this.aWNRField;
            }
            set {
                this.aWNRField = value;
            }
        }
        
        /// <remarks/>
        public int AWWERT {
            get {
                return this.aWWERTField;
            }
            set {
                this.aWWERTField = value;
            }
        }
        
        /// <remarks/>
        public short BERECHNUNG {
            get {
                return this.bERECHNUNGField;
            }
            set {
                this.bERECHNUNGField = value;
            }
        }
        
        /// <remarks/>
        public int VAWIDNR {
            get {
                return this.vAWIDNRField;
            }
            set {
                this.vAWIDNRField = value;
            }
        }
        
        /// <remarks/>
        public short VSORTNR {
            get {
                return this.vSORTNRField;
            }
            set {
                this.vSORTNRField = value;
            }
        }
        
        /// <remarks/>
        public string DIRECTION {
            get {
                return this.dIRECTIONField;
            }
            set {
                this.dIRECTIONField = value;
            }
        }
        
        /// <remarks/>
        public short CALCSTATE {
            get {
                return this.cALCSTATEField;
            }
            set {
                this.cALCSTATEField = value;
            }
        }
        
        /// <remarks/>
        public string AWBEZ {
            get {
                return this.aWBEZField;
            }
            set {
                this.aWBEZField = value;
            }
        }
        
        /// <remarks/>
        public int CALCAW {
            get {
                return this.cALCAWField;
            }
            set {
                this.cALCAWField = value;
            }
        }
        
        /// <remarks/>
        public short ANZEIGE {
            get {
                return this.aNZEIGEField;
            }
            set {
                this.aNZEIGEField = value;
            }
        }
        
        /// <remarks/>
        public int KTYPNR {
            get {
                return this.kTYPNRField;
            }
            set {
                this.kTYPNRField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutBasketRepairTimesMainWork {
        
        private short mODEField;
        
        private int iNSTANCEIDField;
        
        private int kTYPNRField;
        
        private long vKNIDNRField;
        
        private string aWNRField;
        
        private int aWWERTField;
        
        private short cALCSTATEField;
        
        private string aWBEZField;
        
        private int cALCAWField;
        
        private string hINWEISField;
        
        private OutBasketRepairTimesIncludedWork[] iNCLUDEDWORKField;
        
        /// <remarks/>
        public short MODE {
            get {
                return this.mODEField;
            }
            set {
                this.mODEField = value;
            }
        }
        
        /// <remarks/>
        public int INSTANCEID {
            get {
                return this.iNSTANCEIDField;
            }
            set {
                this.iNSTANCEIDField = value;
            }
        }
        
        /// <remarks/>
        public int KTYPNR {
            get {
                return this.kTYPNRField;
            }
            set {
                this.kTYPNRField = value;
            }
        }
        
        /// <remarks/>
        public long VKNIDNR {
            get {
                return this.vKNIDNRField;
            }
            set {
                this.vKNIDNRField = value;
            }
        }
        
        /// <remarks/>
        public string AWNR {
            get {
                return this.aWNRField;
            }
            set {
                this.aWNRField = value;
            }
        }
        
        /// <remarks/>
        public int AWWERT {
            get {
                return this.aWWERTField;
            }
            set {
                this.aWWERTField = value;
            }
        }
        
        /// <remarks/>
        public short CALCSTATE {
            get {
                return this.cALCSTATEField;
            }
            set {
                this.cALCSTATEField = value;
            }
        }
        
        /// <remarks/>
        public string AWBEZ {
            get {
                return this.aWBEZField;
            }
            set {
                this.aWBEZField = value;
            }
        }
        
        /// <remarks/>
        public int CALCAW {
            get {
                return this.cALCAWField;
            }
            set {
                this.cALCAWField = value;
            }
        }
        
        /// <remarks/>
        public string HINWEIS {
            get {
                return this.hINWEISField;
            }
            set {
                this.hINWEISField = value;
            }
        }
        
        /// <remarks/>
        public OutBasketRepairTimesIncludedWork[] INCLUDEDWORK {
            get {
                return this.iNCLUDEDWORKField;
            }
            set {
                this.iNCLUDEDWORKField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutSetPartsBasketExtended {
        
        private bool successField;
        
        private int errorCodeField;
        
        private string messageField;
        
        /// <remarks/>
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        /// <remarks/>
        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        /// <remarks/>
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class Vehicle {
        
        private int tecdocManufacturerNrField;
        
        private int tecdocModelNrField;
        
        private int tecdocKTypNrField;
        
        /// <remarks/>
        public int TecdocManufacturerNr {
            get {
                return this.tecdocManufacturerNrField;
            }
            set {
                this.tecdocManufacturerNrField = value;
            }
        }
        
        /// <remarks/>
        public int TecdocModelNr {
            get {
                return this.tecdocModelNrField;
            }
            set {
                this.tecdocModelNrField = value;
            }
        }
        
        /// <remarks/>
        public int TecdocKTypNr {
            get {
                return this.tecdocKTypNrField;
            }
            set {
                this.tecdocKTypNrField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class Price {

        private string descriptionField;

        private System.Nullable<double> valueField;

        private decimal discountField;

        private string[] memoField;

        private short pricecodeField;

        private bool taxIncludedField;

        private decimal vATField;
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<double> Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        public decimal Discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
            }
        }
        
        /// <remarks/>
        public string[] Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        /// <remarks/>
        public short Pricecode {
            get {
                return this.pricecodeField;
            }
            set {
                this.pricecodeField = value;
            }
        }
        
        /// <remarks/>
        public bool TaxIncluded {
            get {
                return this.taxIncludedField;
            }
            set {
                this.taxIncludedField = value;
            }
        }
        
        /// <remarks/>
        public decimal VAT {
            get {
                return this.vATField;
            }
            set {
                this.vATField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class AvailState {
        
        private string availDescriptionField;
        
        private short availstateField;
        
        private EErpAvailabilityStatus eAvailStateField;
        
        /// <remarks/>
        public string AvailDescription {
            get {
                return this.availDescriptionField;
            }
            set {
                this.availDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public short Availstate {
            get {
                return this.availstateField;
            }
            set {
                this.availstateField = value;
            }
        }
        
        /// <remarks/>
        public EErpAvailabilityStatus EAvailState {
            get {
                return this.eAvailStateField;
            }
            set {
                this.eAvailStateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OutBasketArticleExtended_V2))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OutBasketArticleExtended))]
    public partial class OutBasketArticle {
        
        private int iNSTANCEIDField;
        
        private string eINSPNRField;
        
        private string eARTNRField;
        
        private string gENARTNRField;
        
        private string mENGEField;
        
        private string vPEField;
        
        private string kZSBField;
        
        private string kZMATField;
        
        private string kZATField;
        
        private string kZZUBField;
        
        private string aRTSTATField;
        
        private string eANRField;
        
        private string lOSGR1Field;
        
        private string lOSGR2Field;
        
        private string wKZField;
        
        private string pRARTField;
        
        private string peField;
        
        private string pREISField;
        
        private string mENRField;
        
        private string gENBEZField;
        
        private string eINSPCODEField;
        
        private string mON_TAGField;
        
        private string aRTBEZField;
        
        private string kARTNRField;
        
        private string lKZField;
        
        /// <remarks/>
        public int INSTANCEID {
            get {
                return this.iNSTANCEIDField;
            }
            set {
                this.iNSTANCEIDField = value;
            }
        }
        
        /// <remarks/>
        public string EINSPNR {
            get {
                return this.eINSPNRField;
            }
            set {
                this.eINSPNRField = value;
            }
        }
        
        /// <remarks/>
        public string EARTNR {
            get {
                return this.eARTNRField;
            }
            set {
                this.eARTNRField = value;
            }
        }
        
        /// <remarks/>
        public string GENARTNR {
            get {
                return this.gENARTNRField;
            }
            set {
                this.gENARTNRField = value;
            }
        }
        
        /// <remarks/>
        public string MENGE {
            get {
                return this.mENGEField;
            }
            set {
                this.mENGEField = value;
            }
        }
        
        /// <remarks/>
        public string VPE {
            get {
                return this.vPEField;
            }
            set {
                this.vPEField = value;
            }
        }
        
        /// <remarks/>
        public string KZSB {
            get {
                return this.kZSBField;
            }
            set {
                this.kZSBField = value;
            }
        }
        
        /// <remarks/>
        public string KZMAT {
            get {
                return this.kZMATField;
            }
            set {
                this.kZMATField = value;
            }
        }
        
        /// <remarks/>
        public string KZAT {
            get {
                return this.kZATField;
            }
            set {
                this.kZATField = value;
            }
        }
        
        /// <remarks/>
        public string KZZUB {
            get {
                return this.kZZUBField;
            }
            set {
                this.kZZUBField = value;
            }
        }
        
        /// <remarks/>
        public string ARTSTAT {
            get {
                return this.aRTSTATField;
            }
            set {
                this.aRTSTATField = value;
            }
        }
        
        /// <remarks/>
        public string EANR {
            get {
                return this.eANRField;
            }
            set {
                this.eANRField = value;
            }
        }
        
        /// <remarks/>
        public string LOSGR1 {
            get {
                return this.lOSGR1Field;
            }
            set {
                this.lOSGR1Field = value;
            }
        }
        
        /// <remarks/>
        public string LOSGR2 {
            get {
                return this.lOSGR2Field;
            }
            set {
                this.lOSGR2Field = value;
            }
        }
        
        /// <remarks/>
        public string WKZ {
            get {
                return this.wKZField;
            }
            set {
                this.wKZField = value;
            }
        }
        
        /// <remarks/>
        public string PRART {
            get {
                return this.pRARTField;
            }
            set {
                this.pRARTField = value;
            }
        }
        
        /// <remarks/>
        public string PE {
            get {
                return this.peField;
            }
            set {
                this.peField = value;
            }
        }
        
        /// <remarks/>
        public string PREIS {
            get {
                return this.pREISField;
            }
            set {
                this.pREISField = value;
            }
        }
        
        /// <remarks/>
        public string MENR {
            get {
                return this.mENRField;
            }
            set {
                this.mENRField = value;
            }
        }
        
        /// <remarks/>
        public string GENBEZ {
            get {
                return this.gENBEZField;
            }
            set {
                this.gENBEZField = value;
            }
        }
        
        /// <remarks/>
        public string EINSPCODE {
            get {
                return this.eINSPCODEField;
            }
            set {
                this.eINSPCODEField = value;
            }
        }
        
        /// <remarks/>
        public string MON_TAG {
            get {
                return this.mON_TAGField;
            }
            set {
                this.mON_TAGField = value;
            }
        }
        
        /// <remarks/>
        public string ARTBEZ {
            get {
                return this.aRTBEZField;
            }
            set {
                this.aRTBEZField = value;
            }
        }
        
        /// <remarks/>
        public string KARTNR {
            get {
                return this.kARTNRField;
            }
            set {
                this.kARTNRField = value;
            }
        }
        
        /// <remarks/>
        public string LKZ {
            get {
                return this.lKZField;
            }
            set {
                this.lKZField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutBasketArticleExtended_V2 : OutBasketArticle {
        
        private AvailState availStateField;
        
        private Price[] pricesField;
        
        private OutVehicleInformation[] vehicleInformationField;
        
        /// <remarks/>
        public AvailState AvailState {
            get {
                return this.availStateField;
            }
            set {
                this.availStateField = value;
            }
        }
        
        /// <remarks/>
        public Price[] Prices {
            get {
                return this.pricesField;
            }
            set {
                this.pricesField = value;
            }
        }
        
        /// <remarks/>
        public OutVehicleInformation[] VehicleInformation {
            get {
                return this.vehicleInformationField;
            }
            set {
                this.vehicleInformationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutBasketArticleExtended : OutBasketArticle {
        
        private AvailState availStateField;
        
        private Price[] pricesField;
        
        private Vehicle vehicleField;
        
        /// <remarks/>
        public AvailState AvailState {
            get {
                return this.availStateField;
            }
            set {
                this.availStateField = value;
            }
        }
        
        /// <remarks/>
        public Price[] Prices {
            get {
                return this.pricesField;
            }
            set {
                this.pricesField = value;
            }
        }
        
        /// <remarks/>
        public Vehicle Vehicle {
            get {
                return this.vehicleField;
            }
            set {
                this.vehicleField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetBackBasketRepairTimesExtended))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetBackBasketRepairTimes))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetBack))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetBackSetPartsBasketExtended))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetBackBasketArticleExtended_V2))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetBackBasketArticleExtended))]
    public partial class BaseGetBack {
        
        private int errorCodeField;
        
        private int errorIdField;
        
        /// <remarks/>
        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        /// <remarks/>
        public int ErrorId {
            get {
                return this.errorIdField;
            }
            set {
                this.errorIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class GetBackBasketRepairTimesExtended : BaseGetBack {
        
        private OutBasketRepairTimesMainWorkExtended[] itemsField;
        
        /// <remarks/>
        public OutBasketRepairTimesMainWorkExtended[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class GetBackBasketRepairTimes : BaseGetBack {
        
        private OutBasketRepairTimesMainWork[] itemsField;
        
        /// <remarks/>
        public OutBasketRepairTimesMainWork[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class GetBack : BaseGetBack {
        
        private bool itemField;
        
        /// <remarks/>
        public bool Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class GetBackSetPartsBasketExtended : BaseGetBack {
        
        private OutSetPartsBasketExtended[] articleToBasketResponseField;
        
        /// <remarks/>
        public OutSetPartsBasketExtended[] ArticleToBasketResponse {
            get {
                return this.articleToBasketResponseField;
            }
            set {
                this.articleToBasketResponseField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class GetBackBasketArticleExtended_V2 : BaseGetBack {
        
        private OutBasketArticleExtended_V2[] itemsField;
        
        /// <remarks/>
        public OutBasketArticleExtended_V2[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class GetBackBasketArticleExtended : BaseGetBack {
        
        private OutBasketArticleExtended[] itemsField;
        
        /// <remarks/>
        public OutBasketArticleExtended[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public enum EErpAvailabilityStatus {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Available,
        
        /// <remarks/>
        PartlyAvailable,
        
        /// <remarks/>
        NotAvailable,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetPartsBasketExtendedCompletedEventHandler(object sender, GetPartsBasketExtendedCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetPartsBasketExtendedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetPartsBasketExtendedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBackBasketArticleExtended Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBackBasketArticleExtended)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetPartsBasketExtended_V2CompletedEventHandler(object sender, GetPartsBasketExtended_V2CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetPartsBasketExtended_V2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetPartsBasketExtended_V2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBackBasketArticleExtended_V2 Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBackBasketArticleExtended_V2)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void SetPartsBasketExtendedCompletedEventHandler(object sender, SetPartsBasketExtendedCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SetPartsBasketExtendedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SetPartsBasketExtendedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBackSetPartsBasketExtended Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBackSetPartsBasketExtended)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void DeletePartsBasketCompletedEventHandler(object sender, DeletePartsBasketCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DeletePartsBasketCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeletePartsBasketCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBack Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBack)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetRepairTimesBasketCompletedEventHandler(object sender, GetRepairTimesBasketCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetRepairTimesBasketCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetRepairTimesBasketCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBackBasketRepairTimes Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBackBasketRepairTimes)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetRepairTimesBasket_V2CompletedEventHandler(object sender, GetRepairTimesBasket_V2CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetRepairTimesBasket_V2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetRepairTimesBasket_V2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBackBasketRepairTimesExtended Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBackBasketRepairTimesExtended)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void DeleteRepairTimesBasketCompletedEventHandler(object sender, DeleteRepairTimesBasketCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DeleteRepairTimesBasketCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteRepairTimesBasketCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetBack Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetBack)(this.results[0]));
            }
        }
    }
}
