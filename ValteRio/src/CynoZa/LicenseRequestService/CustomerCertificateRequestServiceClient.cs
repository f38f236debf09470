namespace CynoZa.LicenseRequestService {
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestStatus", Namespace="http://schemas.datacontract.org/2004/07/CustomerLicenseRequestService")]
    public enum RequestStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        rsPending = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        rsOk = 1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicenseRequestService.ITelsaLiaLicenseRequestService")]
    public interface ITelsaLiaLicenseRequestService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/GetRequestStatus", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/GetRequestStatusResponse")]
        CynoZa.LicenseRequestService.LicenseRequest GetRequestStatus(System.Guid requestId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/GetRequestStatus", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/GetRequestStatusResponse")]
        System.Threading.Tasks.Task<CynoZa.LicenseRequestService.LicenseRequest> GetRequestStatusAsync(System.Guid requestId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestOrganizationLicense", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestOrganizationLicenseResp" +
            "onse")]
        System.Guid RequestOrganizationLicense(CynoZa.LicenseRequestService.LicenseRequest licReq);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestOrganizationLicense", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestOrganizationLicenseResp" +
            "onse")]
        System.Threading.Tasks.Task<System.Guid> RequestOrganizationLicenseAsync(CynoZa.LicenseRequestService.LicenseRequest licReq);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/IssueLicense", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/IssueLicenseResponse")]
        void IssueLicense(System.Guid requestId, System.Guid OrgSSOId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/IssueLicense", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/IssueLicenseResponse")]
        System.Threading.Tasks.Task IssueLicenseAsync(System.Guid requestId, System.Guid OrgSSOId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/GetAllLicenseRequest", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/GetAllLicenseRequestResponse")]
        CynoZa.LicenseRequestService.LicenseRequest[] GetAllLicenseRequest(int Status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/GetAllLicenseRequest", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/GetAllLicenseRequestResponse")]
        System.Threading.Tasks.Task<CynoZa.LicenseRequestService.LicenseRequest[]> GetAllLicenseRequestAsync(int Status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/UploadCertificate", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/UploadCertificateResponse")]
        void UploadCertificate(System.Guid OrgSSOId, CynoZa.LicenseRequestService.ClientCertificate cert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/UploadCertificate", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/UploadCertificateResponse")]
        System.Threading.Tasks.Task UploadCertificateAsync(System.Guid OrgSSOId, CynoZa.LicenseRequestService.ClientCertificate cert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/GetCertificateTimestamp", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/GetCertificateTimestampResponse" +
            "")]
        System.DateTime GetCertificateTimestamp(System.Guid OrgSSOId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/GetCertificateTimestamp", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/GetCertificateTimestampResponse" +
            "")]
        System.Threading.Tasks.Task<System.DateTime> GetCertificateTimestampAsync(System.Guid OrgSSOId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestCertificate", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestCertificateResponse")]
        CynoZa.LicenseRequestService.ClientCertificate RequestCertificate(System.Guid OrgSSOId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestCertificate", ReplyAction="http://tempuri.org/ITelsaLiaLicenseRequestService/RequestCertificateResponse")]
        System.Threading.Tasks.Task<CynoZa.LicenseRequestService.ClientCertificate> RequestCertificateAsync(System.Guid OrgSSOId);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TelsaLiaLicenseRequestServiceClient : System.ServiceModel.ClientBase<ITelsaLiaLicenseRequestService>, ITelsaLiaLicenseRequestService {
        
        public TelsaLiaLicenseRequestServiceClient() {
        }
        
        public TelsaLiaLicenseRequestServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TelsaLiaLicenseRequestServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TelsaLiaLicenseRequestServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TelsaLiaLicenseRequestServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public CynoZa.LicenseRequestService.LicenseRequest GetRequestStatus(System.Guid requestId) {
            return base.Channel.GetRequestStatus(requestId);
        }
        
        public System.Threading.Tasks.Task<CynoZa.LicenseRequestService.LicenseRequest> GetRequestStatusAsync(System.Guid requestId) {
            return base.Channel.GetRequestStatusAsync(requestId);
        }
        
        public System.Guid RequestOrganizationLicense(CynoZa.LicenseRequestService.LicenseRequest licReq) {
            return base.Channel.RequestOrganizationLicense(licReq);
        }
        
        public System.Threading.Tasks.Task<System.Guid> RequestOrganizationLicenseAsync(CynoZa.LicenseRequestService.LicenseRequest licReq) {
            return base.Channel.RequestOrganizationLicenseAsync(licReq);
        }
        
        public void IssueLicense(System.Guid requestId, System.Guid OrgSSOId) {
            base.Channel.IssueLicense(requestId, OrgSSOId);
        }
        
        public System.Threading.Tasks.Task IssueLicenseAsync(System.Guid requestId, System.Guid OrgSSOId) {
            return base.Channel.IssueLicenseAsync(requestId, OrgSSOId);
        }
        
        public CynoZa.LicenseRequestService.LicenseRequest[] GetAllLicenseRequest(int Status) {
            return base.Channel.GetAllLicenseRequest(Status);
        }
        
        public System.Threading.Tasks.Task<CynoZa.LicenseRequestService.LicenseRequest[]> GetAllLicenseRequestAsync(int Status) {
            return base.Channel.GetAllLicenseRequestAsync(Status);
        }
        
        public void UploadCertificate(System.Guid OrgSSOId, CynoZa.LicenseRequestService.ClientCertificate cert) {
            base.Channel.UploadCertificate(OrgSSOId, cert);
        }
        
        public System.Threading.Tasks.Task UploadCertificateAsync(System.Guid OrgSSOId, CynoZa.LicenseRequestService.ClientCertificate cert) {
            return base.Channel.UploadCertificateAsync(OrgSSOId, cert);
        }
        
        public System.DateTime GetCertificateTimestamp(System.Guid OrgSSOId) {
            return base.Channel.GetCertificateTimestamp(OrgSSOId);
        }
        
        public System.Threading.Tasks.Task<System.DateTime> GetCertificateTimestampAsync(System.Guid OrgSSOId) {
            return base.Channel.GetCertificateTimestampAsync(OrgSSOId);
        }
        
        public CynoZa.LicenseRequestService.ClientCertificate RequestCertificate(System.Guid OrgSSOId) {
            return base.Channel.RequestCertificate(OrgSSOId);
        }
        
        public System.Threading.Tasks.Task<CynoZa.LicenseRequestService.ClientCertificate> RequestCertificateAsync(System.Guid OrgSSOId) {
            return base.Channel.RequestCertificateAsync(OrgSSOId);
        }
    }
}
