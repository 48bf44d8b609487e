namespace Next.Shell.WebClient.BasketWebService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class Vehicle_V2 {
        
        private int tecdocManufacturerNrField;
        
        private int tecdocModelNrField;
        
        private int tecdocKTypNrField;
        
        private string kBAField;
        
        private string vehicleSearchStringField;
        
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
        
        /// <remarks/>
        public string KBA {
            get {
                return this.kBAField;
            }
            set {
                this.kBAField = value;
            }
        }
        
        /// <remarks/>
        public string VehicleSearchString {
            get {
                return this.vehicleSearchStringField;
            }
            set {
                this.vehicleSearchStringField = value;
            }
        }
    }
}
