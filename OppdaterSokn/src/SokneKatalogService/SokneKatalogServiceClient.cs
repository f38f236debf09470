namespace OppdaterSokn.SokneKatalogService {
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BispDTO", Namespace="http://schemas.datacontract.org/2004/07/SokneKatalog")]
    [System.SerializableAttribute()]
    public partial class BispDTO : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BispeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NotesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NynorskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShortValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZipField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address1 {
            get {
                return this.Address1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address1Field, value) != true)) {
                    this.Address1Field = value;
                    this.RaisePropertyChanged("Address1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address2 {
            get {
                return this.Address2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address2Field, value) != true)) {
                    this.Address2Field = value;
                    this.RaisePropertyChanged("Address2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BispeName {
            get {
                return this.BispeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.BispeNameField, value) != true)) {
                    this.BispeNameField = value;
                    this.RaisePropertyChanged("BispeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Fax {
            get {
                return this.FaxField;
            }
            set {
                if ((object.ReferenceEquals(this.FaxField, value) != true)) {
                    this.FaxField = value;
                    this.RaisePropertyChanged("Fax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                if ((object.ReferenceEquals(this.IdField, value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Notes {
            get {
                return this.NotesField;
            }
            set {
                if ((object.ReferenceEquals(this.NotesField, value) != true)) {
                    this.NotesField = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Nynorsk {
            get {
                return this.NynorskField;
            }
            set {
                if ((this.NynorskField.Equals(value) != true)) {
                    this.NynorskField = value;
                    this.RaisePropertyChanged("Nynorsk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone1 {
            get {
                return this.Phone1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone1Field, value) != true)) {
                    this.Phone1Field = value;
                    this.RaisePropertyChanged("Phone1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone2 {
            get {
                return this.Phone2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone2Field, value) != true)) {
                    this.Phone2Field = value;
                    this.RaisePropertyChanged("Phone2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortValue {
            get {
                return this.ShortValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortValueField, value) != true)) {
                    this.ShortValueField = value;
                    this.RaisePropertyChanged("ShortValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url {
            get {
                return this.UrlField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlField, value) != true)) {
                    this.UrlField = value;
                    this.RaisePropertyChanged("Url");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Zip {
            get {
                return this.ZipField;
            }
            set {
                if ((object.ReferenceEquals(this.ZipField, value) != true)) {
                    this.ZipField = value;
                    this.RaisePropertyChanged("Zip");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FellesraadDTO", Namespace="http://schemas.datacontract.org/2004/07/SokneKatalog")]
    [System.SerializableAttribute()]
    public partial class FellesraadDTO : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Bisp_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FlrNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NynorskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZipField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address1 {
            get {
                return this.Address1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address1Field, value) != true)) {
                    this.Address1Field = value;
                    this.RaisePropertyChanged("Address1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address2 {
            get {
                return this.Address2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address2Field, value) != true)) {
                    this.Address2Field = value;
                    this.RaisePropertyChanged("Address2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Bisp_id {
            get {
                return this.Bisp_idField;
            }
            set {
                if ((object.ReferenceEquals(this.Bisp_idField, value) != true)) {
                    this.Bisp_idField = value;
                    this.RaisePropertyChanged("Bisp_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Fax {
            get {
                return this.FaxField;
            }
            set {
                if ((object.ReferenceEquals(this.FaxField, value) != true)) {
                    this.FaxField = value;
                    this.RaisePropertyChanged("Fax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FlrName {
            get {
                return this.FlrNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FlrNameField, value) != true)) {
                    this.FlrNameField = value;
                    this.RaisePropertyChanged("FlrName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                if ((object.ReferenceEquals(this.IdField, value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Nynorsk {
            get {
                return this.NynorskField;
            }
            set {
                if ((this.NynorskField.Equals(value) != true)) {
                    this.NynorskField = value;
                    this.RaisePropertyChanged("Nynorsk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone1 {
            get {
                return this.Phone1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone1Field, value) != true)) {
                    this.Phone1Field = value;
                    this.RaisePropertyChanged("Phone1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone2 {
            get {
                return this.Phone2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone2Field, value) != true)) {
                    this.Phone2Field = value;
                    this.RaisePropertyChanged("Phone2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url {
            get {
                return this.UrlField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlField, value) != true)) {
                    this.UrlField = value;
                    this.RaisePropertyChanged("Url");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Zip {
            get {
                return this.ZipField;
            }
            set {
                if ((object.ReferenceEquals(this.ZipField, value) != true)) {
                    this.ZipField = value;
                    this.RaisePropertyChanged("Zip");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Postnummer", Namespace="http://schemas.datacontract.org/2004/07/SokneKatalog")]
    [System.SerializableAttribute()]
    public partial class Postnummer : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KategoriField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KommuneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KommuneNrField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PosstedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PostNrField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Kategori {
            get {
                return this.KategoriField;
            }
            set {
                if ((object.ReferenceEquals(this.KategoriField, value) != true)) {
                    this.KategoriField = value;
                    this.RaisePropertyChanged("Kategori");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Kommune {
            get {
                return this.KommuneField;
            }
            set {
                if ((object.ReferenceEquals(this.KommuneField, value) != true)) {
                    this.KommuneField = value;
                    this.RaisePropertyChanged("Kommune");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KommuneNr {
            get {
                return this.KommuneNrField;
            }
            set {
                if ((object.ReferenceEquals(this.KommuneNrField, value) != true)) {
                    this.KommuneNrField = value;
                    this.RaisePropertyChanged("KommuneNr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Possted {
            get {
                return this.PosstedField;
            }
            set {
                if ((object.ReferenceEquals(this.PosstedField, value) != true)) {
                    this.PosstedField = value;
                    this.RaisePropertyChanged("Possted");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PostNr {
            get {
                return this.PostNrField;
            }
            set {
                if ((object.ReferenceEquals(this.PostNrField, value) != true)) {
                    this.PostNrField = value;
                    this.RaisePropertyChanged("PostNr");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProstiDTO", Namespace="http://schemas.datacontract.org/2004/07/SokneKatalog")]
    [System.SerializableAttribute()]
    public partial class ProstiDTO : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Bisp_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NynorskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProstiNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZipField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address1 {
            get {
                return this.Address1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address1Field, value) != true)) {
                    this.Address1Field = value;
                    this.RaisePropertyChanged("Address1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address2 {
            get {
                return this.Address2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address2Field, value) != true)) {
                    this.Address2Field = value;
                    this.RaisePropertyChanged("Address2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Bisp_id {
            get {
                return this.Bisp_idField;
            }
            set {
                if ((object.ReferenceEquals(this.Bisp_idField, value) != true)) {
                    this.Bisp_idField = value;
                    this.RaisePropertyChanged("Bisp_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Fax {
            get {
                return this.FaxField;
            }
            set {
                if ((object.ReferenceEquals(this.FaxField, value) != true)) {
                    this.FaxField = value;
                    this.RaisePropertyChanged("Fax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                if ((object.ReferenceEquals(this.IdField, value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Nynorsk {
            get {
                return this.NynorskField;
            }
            set {
                if ((this.NynorskField.Equals(value) != true)) {
                    this.NynorskField = value;
                    this.RaisePropertyChanged("Nynorsk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone1 {
            get {
                return this.Phone1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone1Field, value) != true)) {
                    this.Phone1Field = value;
                    this.RaisePropertyChanged("Phone1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone2 {
            get {
                return this.Phone2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone2Field, value) != true)) {
                    this.Phone2Field = value;
                    this.RaisePropertyChanged("Phone2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProstiName {
            get {
                return this.ProstiNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProstiNameField, value) != true)) {
                    this.ProstiNameField = value;
                    this.RaisePropertyChanged("ProstiName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url {
            get {
                return this.UrlField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlField, value) != true)) {
                    this.UrlField = value;
                    this.RaisePropertyChanged("Url");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Zip {
            get {
                return this.ZipField;
            }
            set {
                if ((object.ReferenceEquals(this.ZipField, value) != true)) {
                    this.ZipField = value;
                    this.RaisePropertyChanged("Zip");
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoknDTO", Namespace="http://schemas.datacontract.org/2004/07/SokneKatalog")]
    [System.SerializableAttribute()]
    public partial class SoknDTO : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Address2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Flr_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NynorskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Phone2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Prestegjeld_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Proste_seteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Prosti_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SoknNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZipField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address1 {
            get {
                return this.Address1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address1Field, value) != true)) {
                    this.Address1Field = value;
                    this.RaisePropertyChanged("Address1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address2 {
            get {
                return this.Address2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Address2Field, value) != true)) {
                    this.Address2Field = value;
                    this.RaisePropertyChanged("Address2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Fax {
            get {
                return this.FaxField;
            }
            set {
                if ((object.ReferenceEquals(this.FaxField, value) != true)) {
                    this.FaxField = value;
                    this.RaisePropertyChanged("Fax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Flr_id {
            get {
                return this.Flr_idField;
            }
            set {
                if ((object.ReferenceEquals(this.Flr_idField, value) != true)) {
                    this.Flr_idField = value;
                    this.RaisePropertyChanged("Flr_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                if ((object.ReferenceEquals(this.IdField, value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Nynorsk {
            get {
                return this.NynorskField;
            }
            set {
                if ((this.NynorskField.Equals(value) != true)) {
                    this.NynorskField = value;
                    this.RaisePropertyChanged("Nynorsk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone1 {
            get {
                return this.Phone1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone1Field, value) != true)) {
                    this.Phone1Field = value;
                    this.RaisePropertyChanged("Phone1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone2 {
            get {
                return this.Phone2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Phone2Field, value) != true)) {
                    this.Phone2Field = value;
                    this.RaisePropertyChanged("Phone2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Prestegjeld_id {
            get {
                return this.Prestegjeld_idField;
            }
            set {
                if ((object.ReferenceEquals(this.Prestegjeld_idField, value) != true)) {
                    this.Prestegjeld_idField = value;
                    this.RaisePropertyChanged("Prestegjeld_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Proste_sete {
            get {
                return this.Proste_seteField;
            }
            set {
                if ((this.Proste_seteField.Equals(value) != true)) {
                    this.Proste_seteField = value;
                    this.RaisePropertyChanged("Proste_sete");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Prosti_id {
            get {
                return this.Prosti_idField;
            }
            set {
                if ((object.ReferenceEquals(this.Prosti_idField, value) != true)) {
                    this.Prosti_idField = value;
                    this.RaisePropertyChanged("Prosti_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SoknName {
            get {
                return this.SoknNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SoknNameField, value) != true)) {
                    this.SoknNameField = value;
                    this.RaisePropertyChanged("SoknName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url {
            get {
                return this.UrlField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlField, value) != true)) {
                    this.UrlField = value;
                    this.RaisePropertyChanged("Url");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Zip {
            get {
                return this.ZipField;
            }
            set {
                if ((object.ReferenceEquals(this.ZipField, value) != true)) {
                    this.ZipField = value;
                    this.RaisePropertyChanged("Zip");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SokneKatalogService.ISokneKatalogService")]
    public interface ISokneKatalogService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetSokn", ReplyAction="http://tempuri.org/ISokneKatalogService/GetSoknResponse")]
        OppdaterSokn.SokneKatalogService.SoknDTO[] GetSokn();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetChangedSokn", ReplyAction="http://tempuri.org/ISokneKatalogService/GetChangedSoknResponse")]
        OppdaterSokn.SokneKatalogService.SoknDTO[] GetChangedSokn(System.DateTime since);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetFellesraad", ReplyAction="http://tempuri.org/ISokneKatalogService/GetFellesraadResponse")]
        OppdaterSokn.SokneKatalogService.FellesraadDTO[] GetFellesraad();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetChangedFlr", ReplyAction="http://tempuri.org/ISokneKatalogService/GetChangedFlrResponse")]
        OppdaterSokn.SokneKatalogService.FellesraadDTO[] GetChangedFlr(System.DateTime since);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetProsti", ReplyAction="http://tempuri.org/ISokneKatalogService/GetProstiResponse")]
        OppdaterSokn.SokneKatalogService.ProstiDTO[] GetProsti();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetChangedProsti", ReplyAction="http://tempuri.org/ISokneKatalogService/GetChangedProstiResponse")]
        OppdaterSokn.SokneKatalogService.ProstiDTO[] GetChangedProsti(System.DateTime since);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetBisp", ReplyAction="http://tempuri.org/ISokneKatalogService/GetBispResponse")]
        OppdaterSokn.SokneKatalogService.BispDTO[] GetBisp();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetChangedBisp", ReplyAction="http://tempuri.org/ISokneKatalogService/GetChangedBispResponse")]
        OppdaterSokn.SokneKatalogService.BispDTO[] GetChangedBisp(System.DateTime since);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISokneKatalogService/GetPostnr", ReplyAction="http://tempuri.org/ISokneKatalogService/GetPostnrResponse")]
        OppdaterSokn.SokneKatalogService.Postnummer[] GetPostnr();
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SokneKatalogServiceClient : System.ServiceModel.ClientBase<ISokneKatalogService>, ISokneKatalogService {
        
        public SokneKatalogServiceClient() {
        }
        
        public OppdaterSokn.SokneKatalogService.SoknDTO[] GetSokn() {
            return base.Channel.GetSokn();
        }
        
        public OppdaterSokn.SokneKatalogService.SoknDTO[] GetChangedSokn(System.DateTime since) {
            return base.Channel.GetChangedSokn(since);
        }
        
        public OppdaterSokn.SokneKatalogService.FellesraadDTO[] GetFellesraad() {
            return base.Channel.GetFellesraad();
        }
        
        public OppdaterSokn.SokneKatalogService.FellesraadDTO[] GetChangedFlr(System.DateTime since) {
            return base.Channel.GetChangedFlr(since);
        }
        
        public OppdaterSokn.SokneKatalogService.ProstiDTO[] GetProsti() {
            return base.Channel.GetProsti();
        }
        
        public OppdaterSokn.SokneKatalogService.ProstiDTO[] GetChangedProsti(System.DateTime since) {
            return base.Channel.GetChangedProsti(since);
        }
        
        public OppdaterSokn.SokneKatalogService.BispDTO[] GetBisp() {
            return base.Channel.GetBisp();
        }
        
        public OppdaterSokn.SokneKatalogService.BispDTO[] GetChangedBisp(System.DateTime since) {
            return base.Channel.GetChangedBisp(since);
        }
        
        public OppdaterSokn.SokneKatalogService.Postnummer[] GetPostnr() {
            return base.Channel.GetPostnr();
        }
    }
}
