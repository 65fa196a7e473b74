namespace ClientUploadLib.VelneLioWindowsClientCommunication {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void InitializeTransferCompletedEventHandler(object sender, InitializeTransferCompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void TransferBytesCompletedEventHandler(object sender, TransferBytesCompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void ReplyTransferCompletedEventHandler(object sender, ReplyTransferCompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void InitializeTransfer2CompletedEventHandler(object sender, InitializeTransfer2CompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void InitializeTransfer3CompletedEventHandler(object sender, InitializeTransfer3CompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void TransferBytes2CompletedEventHandler(object sender, TransferBytes2CompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void CheckLimitsCompletedEventHandler(object sender, CheckLimitsCompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    public delegate void GetVersionCompletedEventHandler(object sender, GetVersionCompletedEventArgs args);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WindowsClientCommunicationServiceSoap", Namespace="http://transfer-service.example/webservices/")]
    public partial class WindowsClientCommunicationService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public WindowsClientCommunicationService() {
            this.Url = "https://www.files.example/WebServices/WindowsClientCommunicationService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://transfer-service.example/webservices/InitializeTransfer3", RequestNamespace="http://transfer-service.example/webservices/", ResponseNamespace="http://transfer-service.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WindowsClientTransferInitializationResult InitializeTransfer3(WindowsClientTransferConfiguration3 config) {
            object[] results = this.Invoke("InitializeTransfer3", new object[] {
                        config});
            return ((WindowsClientTransferInitializationResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://transfer-service.example/webservices/TransferBytes2", RequestNamespace="http://transfer-service.example/webservices/", ResponseNamespace="http://transfer-service.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WindowsClientTransferResult2 TransferBytes2(WindowsClientTransferBytesInformation info) {
            object[] results = this.Invoke("TransferBytes2", new object[] {
                        info});
            return ((WindowsClientTransferResult2)(results[0]));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public partial class WindowsClientTransferConfiguration3 {
        public string UserUniqueID;
        public long TotalFileSizeBytes;
        public System.DateTime ClientVersionDate;
        public string ClientVersionNumber;
        public string AdditionalRemarks;
        public string EMailBody;
        public string EMailSubject;
        public string Language;
        public string[] EMailReceiverAddresses;
        public string FileName;
        public bool IsPasswordProtected;
        public string Password;
        public bool DoesExpire;
        public System.DateTime ExpirationDate;
        public int TotalNumberOfPackets;
        public bool DoesExpireAfterDownloads;
        public int DoesExpireAfterNumberOfDownloads;
        public string ReceiverLanguageCode;
        public bool NotifyUponDownload;
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public UploadValue[] UploadValues;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public partial class UploadValue {
        public string Key;
        public string Value;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public partial class WindowsClientTransferInitializationResult {
        public string UniqueID;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public partial class WindowsClientTransferBytesInformation {
        public string UserUniqueID;
        public string UniqueID;
        public byte[] Bytes;
        public int PacketNumber;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://transfer-service.example/webservices/")]
    public partial class WindowsClientTransferResult2 {
        public int WantPacketNumber;
        public string DownloadUrl;
        public System.DateTime DownloadUrlExpirationDate;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class InitializeTransferCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal InitializeTransferCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TransferBytesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal TransferBytesCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReplyTransferCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal ReplyTransferCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class InitializeTransfer2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal InitializeTransfer2CompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class InitializeTransfer3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal InitializeTransfer3CompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TransferBytes2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal TransferBytes2CompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CheckLimitsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal CheckLimitsCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal GetVersionCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }
}
