namespace ExcelDBTools.SeltevanRegistration {
    using System;
    using System.Runtime.Serialization;
    
    
    // The licence server's service contract and data contracts, as the client beside this file
    // calls them.
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SeltevanRegistration.ISeltevanRegistration")]
    public interface ISeltevanRegistration {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/test_wcf_service", ReplyAction="http://tempuri.org/ISeltevanRegistration/test_wcf_serviceResponse")]
        string test_wcf_service(string value);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/test_wcf_service", ReplyAction="http://tempuri.org/ISeltevanRegistration/test_wcf_serviceResponse")]
        System.IAsyncResult Begintest_wcf_service(string value, System.AsyncCallback callback, object asyncState);
        
        string Endtest_wcf_service(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/getLatestVersion", ReplyAction="http://tempuri.org/ISeltevanRegistration/getLatestVersionResponse")]
        string getLatestVersion(string value);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/getLatestVersion", ReplyAction="http://tempuri.org/ISeltevanRegistration/getLatestVersionResponse")]
        System.IAsyncResult BegingetLatestVersion(string value, System.AsyncCallback callback, object asyncState);
        
        string EndgetLatestVersion(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/getMachineExpirationDateAndVersion", ReplyAction="http://tempuri.org/ISeltevanRegistration/getMachineExpirationDateAndVersionResponse")]
        string getMachineExpirationDateAndVersion(string value);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/getMachineExpirationDateAndVersion", ReplyAction="http://tempuri.org/ISeltevanRegistration/getMachineExpirationDateAndVersionResponse")]
        System.IAsyncResult BegingetMachineExpirationDateAndVersion(string value, System.AsyncCallback callback, object asyncState);
        
        string EndgetMachineExpirationDateAndVersion(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/GetDataUsingDataContract", ReplyAction="http://tempuri.org/ISeltevanRegistration/GetDataUsingDataContractResponse")]
        CompositeType GetDataUsingDataContract(CompositeType composite);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/GetDataUsingDataContract", ReplyAction="http://tempuri.org/ISeltevanRegistration/GetDataUsingDataContractResponse")]
        System.IAsyncResult BeginGetDataUsingDataContract(CompositeType composite, System.AsyncCallback callback, object asyncState);
        
        CompositeType EndGetDataUsingDataContract(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_us_states", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_us_statesResponse")]
        us_state[] SeltevanWS_Get_us_states();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_us_states", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_us_statesResponse")]
        System.IAsyncResult BeginSeltevanWS_Get_us_states(System.AsyncCallback callback, object asyncState);
        
        us_state[] EndSeltevanWS_Get_us_states(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_world_countries", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_world_countriesResponse")]
        world_country[] SeltevanWS_Get_world_countries();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_world_countries", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_Get_world_countriesResponse")]
        System.IAsyncResult BeginSeltevanWS_Get_world_countries(System.AsyncCallback callback, object asyncState);
        
        world_country[] EndSeltevanWS_Get_world_countries(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_get_product_registration", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_get_product_registrationResponse")]
        string SeltevanWS_get_product_registration(string seltevan_key, int registration_id);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_get_product_registration", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_get_product_registrationResponse")]
        System.IAsyncResult BeginSeltevanWS_get_product_registration(string seltevan_key, int registration_id, System.AsyncCallback callback, object asyncState);
        
        string EndSeltevanWS_get_product_registration(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholder", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholderResponse")]
        seltevan_product_registration SeltevanWS_placeholder(string seltevan_key);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholder", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholderResponse")]
        System.IAsyncResult BeginSeltevanWS_placeholder(string seltevan_key, System.AsyncCallback callback, object asyncState);
        
        seltevan_product_registration EndSeltevanWS_placeholder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholderForMachine", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholderForMachineResponse")]
        MachineProductUsage SeltevanWS_placeholderForMachine(string seltevan_key);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholderForMachine", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_placeholderForMachineResponse")]
        System.IAsyncResult BeginSeltevanWS_placeholderForMachine(string seltevan_key, System.AsyncCallback callback, object asyncState);
        
        MachineProductUsage EndSeltevanWS_placeholderForMachine(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_register_product", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_register_productResponse")]
        string SeltevanWS_register_product(string inreg, string product_code);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_register_product", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_register_productResponse")]
        System.IAsyncResult BeginSeltevanWS_register_product(string inreg, string product_code, System.AsyncCallback callback, object asyncState);
        
        string EndSeltevanWS_register_product(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_deauthorize_product", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_deauthorize_productResponse")]
        string SeltevanWS_deauthorize_product(string inreg, string product_code);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISeltevanRegistration/SeltevanWS_deauthorize_product", ReplyAction="http://tempuri.org/ISeltevanRegistration/SeltevanWS_deauthorize_productResponse")]
        System.IAsyncResult BeginSeltevanWS_deauthorize_product(string inreg, string product_code, System.AsyncCallback callback, object asyncState);
        
        string EndSeltevanWS_deauthorize_product(System.IAsyncResult result);
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CompositeType", Namespace="http://schemas.datacontract.org/2004/07/SeltevanRegistration")]
    [System.SerializableAttribute()]
    public partial class CompositeType : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BoolValue { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StringValue { get; set; }
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="us_state", Namespace="http://schemas.datacontract.org/2004/07/SeltevanRegistration")]
    [System.SerializableAttribute()]
    public partial class us_state : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string state_abbrev { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string state_name { get; set; }
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="world_country", Namespace="http://schemas.datacontract.org/2004/07/SeltevanRegistration")]
    [System.SerializableAttribute()]
    public partial class world_country : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string country_code { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string country_name { get; set; }
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineProductUsage", Namespace="http://schemas.datacontract.org/2004/07/SeltevanRegistration")]
    [System.SerializableAttribute()]
    public partial class MachineProductUsage : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string machineID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> expirationDate { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string excelDBTServerVersion { get; set; }
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="seltevan_product_registration", Namespace="http://schemas.datacontract.org/2004/07/SeltevanRegistration")]
    [System.SerializableAttribute()]
    public partial class seltevan_product_registration : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int registration_id { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string seltevan_key { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string seltevan_product { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string seltevan_message { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string company_name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string first_name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string last_name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string address1 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string address2 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string city { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string state_code { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string postal { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string country_code { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string phone1 { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string email_address { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string electronic_signature { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> read_agreement { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> date_read_agreement { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> registered { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> date_expires { get; set; }
        
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class test_wcf_serviceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public test_wcf_serviceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class getLatestVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public getLatestVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class getMachineExpirationDateAndVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public getMachineExpirationDateAndVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetDataUsingDataContractCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetDataUsingDataContractCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public CompositeType Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((CompositeType)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_Get_us_statesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_Get_us_statesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public us_state[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((us_state[])(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_Get_world_countriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_Get_world_countriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public world_country[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((world_country[])(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_get_product_registrationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_get_product_registrationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_placeholderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_placeholderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public seltevan_product_registration Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((seltevan_product_registration)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_placeholderForMachineCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_placeholderForMachineCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MachineProductUsage Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((MachineProductUsage)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_register_productCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_register_productCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SeltevanWS_deauthorize_productCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SeltevanWS_deauthorize_productCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
}
