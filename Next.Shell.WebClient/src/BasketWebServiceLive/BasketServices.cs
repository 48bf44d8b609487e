namespace Next.Shell.WebClient.BasketWebServiceLive {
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
            this.Url = Settings.Default.Next_Shell_WebClient_BasketWebServiceLive_BasketServices;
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
