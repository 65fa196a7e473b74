namespace CaldeLia.VelneLioMacClientUpdateChecker {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MacClientUpdateCheckerSoap", Namespace="http://transfer-service.example/webservices/")]
    public class MacClientUpdateChecker : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback IsUpdateAvailableOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadUpdateOperationCompleted;
        
        /// <remarks/>
        public MacClientUpdateChecker() {
            this.Url = "https://www.transfer-service.example/WebServices/MacClientUpdateChecker.asmx";
        }
        
        /// <remarks/>
        public MacClientUpdateChecker(string url) {
            this.Url = url;
        }
        
        /// <remarks/>
        public event IsUpdateAvailableCompletedEventHandler IsUpdateAvailableCompleted;
        
        /// <remarks/>
        public event DownloadUpdateCompletedEventHandler DownloadUpdateCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://transfer-service.example/webservices/IsUpdateAvailable", RequestNamespace="http://transfer-service.example/webservices/", ResponseNamespace="http://transfer-service.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MacClientUpdatePresentResult IsUpdateAvailable(MacClientUpdateCheckInfoInformation info) {
            object[] results = this.Invoke("IsUpdateAvailable", new object[] {
                        info});
            return ((MacClientUpdatePresentResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIsUpdateAvailable(MacClientUpdateCheckInfoInformation info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsUpdateAvailable", new object[] {
                        info}, callback, asyncState);
        }
        
        /// <remarks/>
        public MacClientUpdatePresentResult EndIsUpdateAvailable(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MacClientUpdatePresentResult)(results[0]));
        }
        
        /// <remarks/>
        public void IsUpdateAvailableAsync(MacClientUpdateCheckInfoInformation info) {
            this.IsUpdateAvailableAsync(info, null);
        }
        
        /// <remarks/>
        public void IsUpdateAvailableAsync(MacClientUpdateCheckInfoInformation info, object userState) {
            if ((this.IsUpdateAvailableOperationCompleted == null)) {
                this.IsUpdateAvailableOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsUpdateAvailableCompleted);
            }
            this.InvokeAsync("IsUpdateAvailable", new object[] {
                        info}, this.IsUpdateAvailableOperationCompleted, userState);
        }
        
        private void OnIsUpdateAvailableCompleted(object arg) {
            if ((this.IsUpdateAvailableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsUpdateAvailableCompleted(this, new IsUpdateAvailableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://transfer-service.example/webservices/DownloadUpdate", RequestNamespace="http://transfer-service.example/webservices/", ResponseNamespace="http://transfer-service.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MacClientDownloadInformationResult DownloadUpdate(MacClientUpdateCheckInfoInformation info) {
            object[] results = this.Invoke("DownloadUpdate", new object[] {
                        info});
            return ((MacClientDownloadInformationResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadUpdate(MacClientUpdateCheckInfoInformation info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadUpdate", new object[] {
                        info}, callback, asyncState);
        }
        
        /// <remarks/>
        public MacClientDownloadInformationResult EndDownloadUpdate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MacClientDownloadInformationResult)(results[0]));
        }
        
        /// <remarks/>
        public void DownloadUpdateAsync(MacClientUpdateCheckInfoInformation info) {
            this.DownloadUpdateAsync(info, null);
        }
        
        /// <remarks/>
        public void DownloadUpdateAsync(MacClientUpdateCheckInfoInformation info, object userState) {
            if ((this.DownloadUpdateOperationCompleted == null)) {
                this.DownloadUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadUpdateCompleted);
            }
            this.InvokeAsync("DownloadUpdate", new object[] {
                        info}, this.DownloadUpdateOperationCompleted, userState);
        }
        
        private void OnDownloadUpdateCompleted(object arg) {
            if ((this.DownloadUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadUpdateCompleted(this, new DownloadUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public class MacClientUpdateCheckInfoInformation {
        
        /// <remarks/>
        public int Culture;
        
        /// <remarks/>
        public string ApiKey;
        
        /// <remarks/>
        public System.DateTime VersionDate;
        
        /// <remarks/>
        public string VersionNumber;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public UserValue[] UserValues;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public class UserValue {
        
        /// <remarks/>
        public string Key;
        
        /// <remarks/>
        public string Value;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public class MacClientUpdatePresentResult {
        
        /// <remarks/>
        public bool IsPresent;
        
        /// <remarks/>
        public string DownloadWebsiteUrl;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public UserValue[] UserValues;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public class MacClientDownloadInformationResult {
        
        /// <remarks/>
        public bool IsPresent;
        
        /// <remarks/>
        public string FileName;
        
        /// <remarks/>
        public byte[] FileContent;
        
        /// <remarks/>
        public string AlternativeFallbackDownloadUrl;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public UserValue[] UserValues;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void IsUpdateAvailableCompletedEventHandler(object sender, IsUpdateAvailableCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class IsUpdateAvailableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IsUpdateAvailableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public MacClientUpdatePresentResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MacClientUpdatePresentResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void DownloadUpdateCompletedEventHandler(object sender, DownloadUpdateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DownloadUpdateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DownloadUpdateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public MacClientDownloadInformationResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MacClientDownloadInformationResult)(this.results[0]));
            }
        }
    }
}
