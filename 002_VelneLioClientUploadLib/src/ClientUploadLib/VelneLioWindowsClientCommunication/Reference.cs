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
}
