namespace Next.Shell.WebClient.BasketWebServiceIntegration {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using Next.Shell.WebClient.Properties;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasketServicesSoap", Namespace="MILATIA.Web.Services.V31")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OutBasketArticle))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseGetBack))]
    public partial class BasketServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private ManagedSoapHeader managedSoapHeaderValueField;
        
        private System.Threading.SendOrPostCallback GetPartsBasketExtendedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPartsBasketExtended_V2OperationCompleted;
        
        private System.Threading.SendOrPostCallback SetPartsBasketExtendedOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeletePartsBasketOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRepairTimesBasketOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRepairTimesBasket_V2OperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteRepairTimesBasketOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public BasketServices() {
            this.Url = Settings.Default.Next_Shell_WebClient_BasketWebServiceIntegration_BasketServices;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public ManagedSoapHeader ManagedSoapHeaderValue {
            get {
                return this.managedSoapHeaderValueField;
            }
            set {
                this.managedSoapHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event GetPartsBasketExtendedCompletedEventHandler GetPartsBasketExtendedCompleted;
        
        /// <remarks/>
        public event GetPartsBasketExtended_V2CompletedEventHandler GetPartsBasketExtended_V2Completed;
        
        /// <remarks/>
        public event SetPartsBasketExtendedCompletedEventHandler SetPartsBasketExtendedCompleted;
        
        /// <remarks/>
        public event DeletePartsBasketCompletedEventHandler DeletePartsBasketCompleted;
        
        /// <remarks/>
        public event GetRepairTimesBasketCompletedEventHandler GetRepairTimesBasketCompleted;
        
        /// <remarks/>
        public event GetRepairTimesBasket_V2CompletedEventHandler GetRepairTimesBasket_V2Completed;
        
        /// <remarks/>
        public event DeleteRepairTimesBasketCompletedEventHandler DeleteRepairTimesBasketCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/GetPartsBasketExtended", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBackBasketArticleExtended GetPartsBasketExtended(int SprNr, int InstanceId) {
            object[] results = this.Invoke("GetPartsBasketExtended", new object[] {
                        SprNr,
                        InstanceId});
            return ((GetBackBasketArticleExtended)(results[0]));
        }
        
        /// <remarks/>
        public void GetPartsBasketExtendedAsync(int SprNr, int InstanceId) {
            this.GetPartsBasketExtendedAsync(SprNr, InstanceId, null);
        }
        
        /// <remarks/>
        public void GetPartsBasketExtendedAsync(int SprNr, int InstanceId, object userState) {
            if ((this.GetPartsBasketExtendedOperationCompleted == null)) {
                this.GetPartsBasketExtendedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPartsBasketExtendedOperationCompleted);
            }
            this.InvokeAsync("GetPartsBasketExtended", new object[] {
                        SprNr,
                        InstanceId}, this.GetPartsBasketExtendedOperationCompleted, userState);
        }
        
        private void OnGetPartsBasketExtendedOperationCompleted(object arg) {
            if ((this.GetPartsBasketExtendedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPartsBasketExtendedCompleted(this, new GetPartsBasketExtendedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/GetPartsBasketExtended_V2", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBackBasketArticleExtended_V2 GetPartsBasketExtended_V2(int SprNr, int InstanceId) {
            object[] results = this.Invoke("GetPartsBasketExtended_V2", new object[] {
                        SprNr,
                        InstanceId});
            return ((GetBackBasketArticleExtended_V2)(results[0]));
        }
        
        /// <remarks/>
        public void GetPartsBasketExtended_V2Async(int SprNr, int InstanceId) {
            this.GetPartsBasketExtended_V2Async(SprNr, InstanceId, null);
        }
        
        /// <remarks/>
        public void GetPartsBasketExtended_V2Async(int SprNr, int InstanceId, object userState) {
            if ((this.GetPartsBasketExtended_V2OperationCompleted == null)) {
                this.GetPartsBasketExtended_V2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPartsBasketExtended_V2OperationCompleted);
            }
            this.InvokeAsync("GetPartsBasketExtended_V2", new object[] {
                        SprNr,
                        InstanceId}, this.GetPartsBasketExtended_V2OperationCompleted, userState);
        }
        
        private void OnGetPartsBasketExtended_V2OperationCompleted(object arg) {
            if ((this.GetPartsBasketExtended_V2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPartsBasketExtended_V2Completed(this, new GetPartsBasketExtended_V2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/SetPartsBasketExtended", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBackSetPartsBasketExtended SetPartsBasketExtended(int SprNr, int InstanceId, InSetPartsBasketExtended[] BasketArticles, bool AddAsExternalArticle) {
            object[] results = this.Invoke("SetPartsBasketExtended", new object[] {
                        SprNr,
                        InstanceId,
                        BasketArticles,
                        AddAsExternalArticle});
            return ((GetBackSetPartsBasketExtended)(results[0]));
        }
        
        /// <remarks/>
        public void SetPartsBasketExtendedAsync(int SprNr, int InstanceId, InSetPartsBasketExtended[] BasketArticles, bool AddAsExternalArticle) {
            this.SetPartsBasketExtendedAsync(SprNr, InstanceId, BasketArticles, AddAsExternalArticle, null);
        }
        
        /// <remarks/>
        public void SetPartsBasketExtendedAsync(int SprNr, int InstanceId, InSetPartsBasketExtended[] BasketArticles, bool AddAsExternalArticle, object userState) {
            if ((this.SetPartsBasketExtendedOperationCompleted == null)) {
                this.SetPartsBasketExtendedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetPartsBasketExtendedOperationCompleted);
            }
            this.InvokeAsync("SetPartsBasketExtended", new object[] {
                        SprNr,
                        InstanceId,
                        BasketArticles,
                        AddAsExternalArticle}, this.SetPartsBasketExtendedOperationCompleted, userState);
        }
        
        private void OnSetPartsBasketExtendedOperationCompleted(object arg) {
            if ((this.SetPartsBasketExtendedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetPartsBasketExtendedCompleted(this, new SetPartsBasketExtendedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/DeletePartsBasket", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBack DeletePartsBasket(int InstanceId) {
            object[] results = this.Invoke("DeletePartsBasket", new object[] {
                        InstanceId});
            return ((GetBack)(results[0]));
        }
        
        /// <remarks/>
        public void DeletePartsBasketAsync(int InstanceId) {
            this.DeletePartsBasketAsync(InstanceId, null);
        }
        
        /// <remarks/>
        public void DeletePartsBasketAsync(int InstanceId, object userState) {
            if ((this.DeletePartsBasketOperationCompleted == null)) {
                this.DeletePartsBasketOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeletePartsBasketOperationCompleted);
            }
            this.InvokeAsync("DeletePartsBasket", new object[] {
                        InstanceId}, this.DeletePartsBasketOperationCompleted, userState);
        }
        
        private void OnDeletePartsBasketOperationCompleted(object arg) {
            if ((this.DeletePartsBasketCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeletePartsBasketCompleted(this, new DeletePartsBasketCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/GetRepairTimesBasket", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBackBasketRepairTimes GetRepairTimesBasket(int SprNr, int InstanceId) {
            object[] results = this.Invoke("GetRepairTimesBasket", new object[] {
                        SprNr,
                        InstanceId});
            return ((GetBackBasketRepairTimes)(results[0]));
        }
        
        /// <remarks/>
        public void GetRepairTimesBasketAsync(int SprNr, int InstanceId) {
            this.GetRepairTimesBasketAsync(SprNr, InstanceId, null);
        }
        
        /// <remarks/>
        public void GetRepairTimesBasketAsync(int SprNr, int InstanceId, object userState) {
            if ((this.GetRepairTimesBasketOperationCompleted == null)) {
                this.GetRepairTimesBasketOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRepairTimesBasketOperationCompleted);
            }
            this.InvokeAsync("GetRepairTimesBasket", new object[] {
                        SprNr,
                        InstanceId}, this.GetRepairTimesBasketOperationCompleted, userState);
        }
        
        private void OnGetRepairTimesBasketOperationCompleted(object arg) {
            if ((this.GetRepairTimesBasketCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRepairTimesBasketCompleted(this, new GetRepairTimesBasketCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/GetRepairTimesBasket_V2", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBackBasketRepairTimesExtended GetRepairTimesBasket_V2(int SprNr, int InstanceId) {
            object[] results = this.Invoke("GetRepairTimesBasket_V2", new object[] {
                        SprNr,
                        InstanceId});
            return ((GetBackBasketRepairTimesExtended)(results[0]));
        }
        
        /// <remarks/>
        public void GetRepairTimesBasket_V2Async(int SprNr, int InstanceId) {
            this.GetRepairTimesBasket_V2Async(SprNr, InstanceId, null);
        }
        
        /// <remarks/>
        public void GetRepairTimesBasket_V2Async(int SprNr, int InstanceId, object userState) {
            if ((this.GetRepairTimesBasket_V2OperationCompleted == null)) {
                this.GetRepairTimesBasket_V2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRepairTimesBasket_V2OperationCompleted);
            }
            this.InvokeAsync("GetRepairTimesBasket_V2", new object[] {
                        SprNr,
                        InstanceId}, this.GetRepairTimesBasket_V2OperationCompleted, userState);
        }
        
        private void OnGetRepairTimesBasket_V2OperationCompleted(object arg) {
            if ((this.GetRepairTimesBasket_V2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRepairTimesBasket_V2Completed(this, new GetRepairTimesBasket_V2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ManagedSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("MILATIA.Web.Services.V31/DeleteRepairTimesBasket", RequestNamespace="MILATIA.Web.Services.V31", ResponseNamespace="MILATIA.Web.Services.V31", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetBack DeleteRepairTimesBasket(int InstanceId) {
            object[] results = this.Invoke("DeleteRepairTimesBasket", new object[] {
                        InstanceId});
            return ((GetBack)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteRepairTimesBasketAsync(int InstanceId) {
            this.DeleteRepairTimesBasketAsync(InstanceId, null);
        }
        
        /// <remarks/>
        public void DeleteRepairTimesBasketAsync(int InstanceId, object userState) {
            if ((this.DeleteRepairTimesBasketOperationCompleted == null)) {
                this.DeleteRepairTimesBasketOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteRepairTimesBasketOperationCompleted);
            }
            this.InvokeAsync("DeleteRepairTimesBasket", new object[] {
                        InstanceId}, this.DeleteRepairTimesBasketOperationCompleted, userState);
        }
        
        private void OnDeleteRepairTimesBasketOperationCompleted(object arg) {
            if ((this.DeleteRepairTimesBasketCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteRepairTimesBasketCompleted(this, new DeleteRepairTimesBasketCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="MILATIA.Web.Services.V31", IsNullable=false)]
    public partial class ManagedSoapHeader : System.Web.Services.Protocols.SoapHeader {
        
        private string _SIDField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public string _SID {
            get {
                return this._SIDField;
            }
            set {
                this._SIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class InSetPartsBasketExtended {
        
        private int eINSPNRField;
        
        private string eARTNRField;
        
        private string kARTNRField;
        
        private int mENGEField;
        
        /// <remarks/>
        public int EINSPNR {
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
        public string KARTNR {
            get {
                return this.kARTNRField;
            }
            set {
                this.kARTNRField = value;
            }
        }
        
        /// <remarks/>
        public int MENGE {
            get {
                return this.mENGEField;
            }
            set {
                this.mENGEField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutBasketRepairTimesIncludedWorkExtended {
        
        private long vKNIDNRField;
        
        private string aWNRField;
        
        private int aWWERTField;
        
        private short bERECHNUNGField;
        
        private int vAWIDNRField;
        
        private string dIRECTIONField;
        
        private short cALCSTATEField;
        
        private string aWBEZField;
        
        private int cALCAWField;
        
        private short aNZEIGEField;
        
        private int kTYPNRField;
        
        private System.Nullable<int> repairTimesTypeField;
        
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> RepairTimesType {
            get {
                return this.repairTimesTypeField;
            }
            set {
                this.repairTimesTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class OutBasketRepairTimesMainWorkExtended {
        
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
        
        private System.Nullable<int> repairTimesTypeField;
        
        private OutBasketRepairTimesIncludedWorkExtended[] iNCLUDEDWORKField;
        
        private OutVehicleInformation[] vehicleInformationField;
        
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> RepairTimesType {
            get {
                return this.repairTimesTypeField;
            }
            set {
                this.repairTimesTypeField = value;
            }
        }
        
        /// <remarks/>
        public OutBasketRepairTimesIncludedWorkExtended[] INCLUDEDWORK {
            get {
                return this.iNCLUDEDWORKField;
            }
            set {
                this.iNCLUDEDWORKField = value;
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
    public partial class OutVehicleInformation {
        
        private EngineCode[] engineCodesField;
        
        private string typeIdField;
        
        private string descriptionField;
        
        private string shortCodeField;
        
        private string dateFromField;
        
        private string dateToField;
        
        private string kwFromField;
        
        private string kwToField;
        
        private string hpFromField;
        
        private string hpToField;
        
        private string ccmTaxField;
        
        private string ccmTechincalField;
        
        private string literField;
        
        private string cylinderField;
        
        private string aBSField;
        
        private string vehicleModeField;
        
        private string engineModeField;
        
        private string driveTypeField;
        
        private string aSRField;
        
        private string breakSystemField;
        
        private string breakTypeField;
        
        private string fuelTypeField;
        
        private string catalystTypeField;
        
        private string tranmissionTypeField;
        
        private string bodyTypeField;
        
        private string typeField;
        
        private KeyNumber[] keyNumbersField;
        
        private string awBaseField;
        
        private string customerValuesField;
        
        /// <remarks/>
        public EngineCode[] EngineCodes {
            get {
                return this.engineCodesField;
            }
            set {
                this.engineCodesField = value;
            }
        }
        
        /// <remarks/>
        public string TypeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
            }
        }
        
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
        public string ShortCode {
            get {
                return this.shortCodeField;
            }
            set {
                this.shortCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DateFrom {
            get {
                return this.dateFromField;
            }
            set {
                this.dateFromField = value;
            }
        }
        
        /// <remarks/>
        public string DateTo {
            get {
                return this.dateToField;
            }
            set {
                this.dateToField = value;
            }
        }
        
        /// <remarks/>
        public string KwFrom {
            get {
                return this.kwFromField;
            }
            set {
                this.kwFromField = value;
            }
        }
        
        /// <remarks/>
        public string KwTo {
            get {
                return this.kwToField;
            }
            set {
                this.kwToField = value;
            }
        }
        
        /// <remarks/>
        public string HpFrom {
            get {
                return this.hpFromField;
            }
            set {
                this.hpFromField = value;
            }
        }
        
        /// <remarks/>
        public string HpTo {
            get {
                return this.hpToField;
            }
            set {
                this.hpToField = value;
            }
        }
        
        /// <remarks/>
        public string CcmTax {
            get {
                return this.ccmTaxField;
            }
            set {
                this.ccmTaxField = value;
            }
        }
        
        /// <remarks/>
        public string CcmTechincal {
            get {
                return this.ccmTechincalField;
            }
            set {
                this.ccmTechincalField = value;
            }
        }
        
        /// <remarks/>
        public string Liter {
            get {
                return this.literField;
            }
            set {
                this.literField = value;
            }
        }
        
        /// <remarks/>
        public string Cylinder {
            get {
                return this.cylinderField;
            }
            set {
                this.cylinderField = value;
            }
        }
        
        /// <remarks/>
        public string ABS {
            get {
                return this.aBSField;
            }
            set {
                this.aBSField = value;
            }
        }
        
        /// <remarks/>
        public string VehicleMode {
            get {
                return this.vehicleModeField;
            }
            set {
                this.vehicleModeField = value;
            }
        }
        
        /// <remarks/>
        public string EngineMode {
            get {
                return this.engineModeField;
            }
            set {
                this.engineModeField = value;
            }
        }
        
        /// <remarks/>
        public string DriveType {
            get {
                return this.driveTypeField;
            }
            set {
                this.driveTypeField = value;
            }
        }
        
        /// <remarks/>
        public string ASR {
            get {
                return this.aSRField;
            }
            set {
                this.aSRField = value;
            }
        }
        
        /// <remarks/>
        public string BreakSystem {
            get {
                return this.breakSystemField;
            }
            set {
                this.breakSystemField = value;
            }
        }
        
        /// <remarks/>
        public string BreakType {
            get {
                return this.breakTypeField;
            }
            set {
                this.breakTypeField = value;
            }
        }
        
        /// <remarks/>
        public string FuelType {
            get {
                return this.fuelTypeField;
            }
            set {
                this.fuelTypeField = value;
            }
        }
        
        /// <remarks/>
        public string CatalystType {
            get {
                return this.catalystTypeField;
            }
            set {
                this.catalystTypeField = value;
            }
        }
        
        /// <remarks/>
        public string TranmissionType {
            get {
                return this.tranmissionTypeField;
            }
            set {
                this.tranmissionTypeField = value;
            }
        }
        
        /// <remarks/>
        public string BodyType {
            get {
                return this.bodyTypeField;
            }
            set {
                this.bodyTypeField = value;
            }
        }
        
        /// <remarks/>
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public KeyNumber[] keyNumbers {
            get {
                return this.keyNumbersField;
            }
            set {
                this.keyNumbersField = value;
            }
        }
        
        /// <remarks/>
        public string AwBase {
            get {
                return this.awBaseField;
            }
            set {
                this.awBaseField = value;
            }
        }
        
        /// <remarks/>
        public string CustomerValues {
            get {
                return this.customerValuesField;
            }
            set {
                this.customerValuesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class EngineCode {
        
        private string codeField;
        
        /// <remarks/>
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="MILATIA.Web.Services.V31")]
    public partial class KeyNumber {
        
        private string countryCodeField;
        
        private string numberField;
        
        /// <remarks/>
        public string CountryCode {
            get {
                return this.countryCodeField;
            }
            set {
                this.countryCodeField = value;
            }
        }
        
        /// <remarks/>
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
    }
}
