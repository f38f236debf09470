namespace CynoZa.Licensing {
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://licensing.example/UserLicensing/12/01/", ConfigurationName="Licensing.ILicensing")]
    public interface ILicensing {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAll", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAllResponse")]
        bool HasValidLicenseForAll(System.Guid ssoid, string[] licensePaths);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAll", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAllResponse")]
        System.Threading.Tasks.Task<bool> HasValidLicenseForAllAsync(System.Guid ssoid, string[] licensePaths);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAny", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAnyResponse")]
        bool HasValidLicenseForAny(System.Guid ssoid, string[] licensePaths);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAny", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/HasValidLicenseForAnyResponse")]
        System.Threading.Tasks.Task<bool> HasValidLicenseForAnyAsync(System.Guid ssoid, string[] licensePaths);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidLicenses", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidLicensesResponse")]
        string[] GetValidLicenses(System.Guid ssoid, string[] licensePaths);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidLicenses", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidLicensesResponse")]
        System.Threading.Tasks.Task<string[]> GetValidLicensesAsync(System.Guid ssoid, string[] licensePaths);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetAllValidLicenses", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetAllValidLicensesResponse")]
        string[] GetAllValidLicenses(System.Guid ssoid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetAllValidLicenses", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetAllValidLicensesResponse")]
        System.Threading.Tasks.Task<string[]> GetAllValidLicensesAsync(System.Guid ssoid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetLicenseInfos", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetLicenseInfosResponse")]
        CynoZa.Licensing.LicensedItemInfo[] GetLicenseInfos(System.Guid ssoId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetLicenseInfos", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetLicenseInfosResponse")]
        System.Threading.Tasks.Task<CynoZa.Licensing.LicensedItemInfo[]> GetLicenseInfosAsync(System.Guid ssoId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidOrganizationLicensesWith" +
            "Count", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidOrganizationLicensesWith" +
            "CountResponse")]
        CynoZa.Licensing.LicensedItemInfoDTO[] GetValidOrganizationLicensesWithCount(System.Guid ssoid, string[] licenses);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidOrganizationLicensesWith" +
            "Count", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/GetValidOrganizationLicensesWith" +
            "CountResponse")]
        System.Threading.Tasks.Task<CynoZa.Licensing.LicensedItemInfoDTO[]> GetValidOrganizationLicensesWithCountAsync(System.Guid ssoid, string[] licenses);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/UserHasOrganizationLicense", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/UserHasOrganizationLicenseResp" +
            "onse")]
        bool UserHasOrganizationLicense(System.Guid orgSSOId, System.Guid userSSOId, string licensePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.example/UserLicensing/12/01/ILicensing/UserHasOrganizationLicense", ReplyAction="http://licensing.example/UserLicensing/12/01/ILicensing/UserHasOrganizationLicenseResp" +
            "onse")]
        System.Threading.Tasks.Task<bool> UserHasOrganizationLicenseAsync(System.Guid orgSSOId, System.Guid userSSOId, string licensePath);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicensedItemInfoDTO", Namespace="http://schemas.datacontract.org/2004/07/Quanefen.UserLicensing.Api.DTO")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LicensedItemInfoDTO : CynoZa.Licensing.LicensedItemInfo {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IssuedByUserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IssuedbyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LicensedItemPathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberOfLicensesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OrganizationNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssuedByUserName {
            get {
                return this.IssuedByUserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.IssuedByUserNameField, value) != true)) {
                    this.IssuedByUserNameField = value;
                    this.RaisePropertyChanged("IssuedByUserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssuedbyName {
            get {
                return this.IssuedbyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.IssuedbyNameField, value) != true)) {
                    this.IssuedbyNameField = value;
                    this.RaisePropertyChanged("IssuedbyName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicensedItemPath {
            get {
                return this.LicensedItemPathField;
            }
            set {
                if ((object.ReferenceEquals(this.LicensedItemPathField, value) != true)) {
                    this.LicensedItemPathField = value;
                    this.RaisePropertyChanged("LicensedItemPath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumberOfLicenses {
            get {
                return this.NumberOfLicensesField;
            }
            set {
                if ((this.NumberOfLicensesField.Equals(value) != true)) {
                    this.NumberOfLicensesField = value;
                    this.RaisePropertyChanged("NumberOfLicenses");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OrganizationName {
            get {
                return this.OrganizationNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OrganizationNameField, value) != true)) {
                    this.OrganizationNameField = value;
                    this.RaisePropertyChanged("OrganizationName");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LicensingClient : System.ServiceModel.ClientBase<ILicensing>, ILicensing {
        
        public LicensingClient() {
        }
        
        public LicensingClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public LicensingClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LicensingClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LicensingClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool HasValidLicenseForAll(System.Guid ssoid, string[] licensePaths) {
            return base.Channel.HasValidLicenseForAll(ssoid, licensePaths);
        }
        
        public System.Threading.Tasks.Task<bool> HasValidLicenseForAllAsync(System.Guid ssoid, string[] licensePaths) {
            return base.Channel.HasValidLicenseForAllAsync(ssoid, licensePaths);
        }
        
        public bool HasValidLicenseForAny(System.Guid ssoid, string[] licensePaths) {
            return base.Channel.HasValidLicenseForAny(ssoid, licensePaths);
        }
        
        public System.Threading.Tasks.Task<bool> HasValidLicenseForAnyAsync(System.Guid ssoid, string[] licensePaths) {
            return base.Channel.HasValidLicenseForAnyAsync(ssoid, licensePaths);
        }
        
        public string[] GetValidLicenses(System.Guid ssoid, string[] licensePaths) {
            return base.Channel.GetValidLicenses(ssoid, licensePaths);
        }
        
        public System.Threading.Tasks.Task<string[]> GetValidLicensesAsync(System.Guid ssoid, string[] licensePaths) {
            return base.Channel.GetValidLicensesAsync(ssoid, licensePaths);
        }
        
        public string[] GetAllValidLicenses(System.Guid ssoid) {
            return base.Channel.GetAllValidLicenses(ssoid);
        }
        
        public System.Threading.Tasks.Task<string[]> GetAllValidLicensesAsync(System.Guid ssoid) {
            return base.Channel.GetAllValidLicensesAsync(ssoid);
        }
        
        public LicensedItemInfo[] GetLicenseInfos(System.Guid ssoId) {
            return base.Channel.GetLicenseInfos(ssoId);
        }
        
        public System.Threading.Tasks.Task<LicensedItemInfo[]> GetLicenseInfosAsync(System.Guid ssoId) {
            return base.Channel.GetLicenseInfosAsync(ssoId);
        }
        
        public LicensedItemInfoDTO[] GetValidOrganizationLicensesWithCount(System.Guid ssoid, string[] licenses) {
            return base.Channel.GetValidOrganizationLicensesWithCount(ssoid, licenses);
        }
        
        public System.Threading.Tasks.Task<LicensedItemInfoDTO[]> GetValidOrganizationLicensesWithCountAsync(System.Guid ssoid, string[] licenses) {
            return base.Channel.GetValidOrganizationLicensesWithCountAsync(ssoid, licenses);
        }
        
        public bool UserHasOrganizationLicense(System.Guid orgSSOId, System.Guid userSSOId, string licensePath) {
            return base.Channel.UserHasOrganizationLicense(orgSSOId, userSSOId, licensePath);
        }
        
        public System.Threading.Tasks.Task<bool> UserHasOrganizationLicenseAsync(System.Guid orgSSOId, System.Guid userSSOId, string licensePath) {
            return base.Channel.UserHasOrganizationLicenseAsync(orgSSOId, userSSOId, licensePath);
        }
    }
}
