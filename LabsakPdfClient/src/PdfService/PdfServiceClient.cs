namespace LabsakPdfClient.PdfService {
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PdfService.IPdfService")]
    public interface IPdfService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPdfService/OrderPdfConversion", ReplyAction="http://tempuri.org/IPdfService/OrderPdfConversionResponse")]
        LabsakPdfClient.PdfService.OrderResponse OrderPdfConversion(LabsakPdfClient.PdfService.RemoteFileInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPdfService/UploadMergeFile", ReplyAction="http://tempuri.org/IPdfService/UploadMergeFileResponse")]
        LabsakPdfClient.PdfService.RemoteSimpleFileInfo1 UploadMergeFile(LabsakPdfClient.PdfService.RemoteFileInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPdfService/OrderPdfConversions", ReplyAction="http://tempuri.org/IPdfService/OrderPdfConversionsResponse")]
        LabsakPdfClient.PdfService.OrderResponse OrderPdfConversions(LabsakPdfClient.PdfService.PdfMergeJob request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RemoteSimpleFileInfo", Namespace="http://schemas.datacontract.org/2004/07/PdfService")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class RemoteSimpleFileInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FileNameField, value) != true)) {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoteFileInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RemoteFileInfo {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public int DocId;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string FileExtension;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string FileName;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Length;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream FileByteStream;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OrderResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class OrderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Guid OrderId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string OrderMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public byte[] PdfDocument;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoteSimpleFileInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RemoteSimpleFileInfo1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string FileName;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PdfMergeJob", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class PdfMergeJob {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string FileFriendlyName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public LabsakPdfClient.PdfService.RemoteSimpleFileInfo[] Fileinfos;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public bool SendEmail;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PdfServiceClient : System.ServiceModel.ClientBase<LabsakPdfClient.PdfService.IPdfService>, LabsakPdfClient.PdfService.IPdfService {
        
        public PdfServiceClient() {
        }
        
        public LabsakPdfClient.PdfService.OrderResponse OrderPdfConversion(LabsakPdfClient.PdfService.RemoteFileInfo request) {
            return base.Channel.OrderPdfConversion(request);
        }
        
        public LabsakPdfClient.PdfService.RemoteSimpleFileInfo1 UploadMergeFile(LabsakPdfClient.PdfService.RemoteFileInfo request) {
            return base.Channel.UploadMergeFile(request);
        }
        
        public LabsakPdfClient.PdfService.OrderResponse OrderPdfConversions(LabsakPdfClient.PdfService.PdfMergeJob request) {
            return base.Channel.OrderPdfConversions(request);
        }
    }
}
