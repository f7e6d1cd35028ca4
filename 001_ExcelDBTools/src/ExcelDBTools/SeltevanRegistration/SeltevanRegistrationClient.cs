namespace ExcelDBTools.SeltevanRegistration {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SeltevanRegistrationClient : System.ServiceModel.ClientBase<ISeltevanRegistration>, ISeltevanRegistration {
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBegintest_wcf_serviceDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndtest_wcf_serviceDelegate;
        
        private System.Threading.SendOrPostCallback ontest_wcf_serviceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBegingetLatestVersionDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndgetLatestVersionDelegate;
        
        private System.Threading.SendOrPostCallback ongetLatestVersionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBegingetMachineExpirationDateAndVersionDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndgetMachineExpirationDateAndVersionDelegate;
        
        private System.Threading.SendOrPostCallback ongetMachineExpirationDateAndVersionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginGetDataUsingDataContractDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndGetDataUsingDataContractDelegate;
        
        private System.Threading.SendOrPostCallback onGetDataUsingDataContractCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_Get_us_statesDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_Get_us_statesDelegate;
        
        private System.Threading.SendOrPostCallback onSeltevanWS_Get_us_statesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_Get_world_countriesDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_Get_world_countriesDelegate;
        
        private System.Threading.SendOrPostCallback onSeltevanWS_Get_world_countriesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_get_product_registrationDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_get_product_registrationDelegate;
        
        private System.Threading.SendOrPostCallback onSeltevanWS_get_product_registrationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_placeholderDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_placeholderDelegate;
        
        private System.Threading.SendOrPostCallback onSeltevanWS_placeholderCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_placeholderForMachineDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_placeholderForMachineDelegate;
        
        private System.Threading.SendOrPostCallback onSeltevanWS_placeholderForMachineCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_register_productDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_register_productDelegate;
        
        private System.Threading.SendOrPostCallback onSeltevanWS_register_productCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate onBeginSeltevanWS_deauthorize_productDelegate;
        
        private System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate onEndSeltevanWS_deauthorize_productDelegate;

        private System.Threading.SendOrPostCallback onSeltevanWS_deauthorize_productCompletedDelegate;

        public event System.EventHandler<test_wcf_serviceCompletedEventArgs> test_wcf_serviceCompleted;

        public event System.EventHandler<getLatestVersionCompletedEventArgs> getLatestVersionCompleted;

        public event System.EventHandler<getMachineExpirationDateAndVersionCompletedEventArgs> getMachineExpirationDateAndVersionCompleted;

        public event System.EventHandler<GetDataUsingDataContractCompletedEventArgs> GetDataUsingDataContractCompleted;

        public event System.EventHandler<SeltevanWS_Get_us_statesCompletedEventArgs> SeltevanWS_Get_us_statesCompleted;

        public event System.EventHandler<SeltevanWS_Get_world_countriesCompletedEventArgs> SeltevanWS_Get_world_countriesCompleted;

        public event System.EventHandler<SeltevanWS_get_product_registrationCompletedEventArgs> SeltevanWS_get_product_registrationCompleted;

        public event System.EventHandler<SeltevanWS_placeholderCompletedEventArgs> SeltevanWS_placeholderCompleted;

        public event System.EventHandler<SeltevanWS_placeholderForMachineCompletedEventArgs> SeltevanWS_placeholderForMachineCompleted;

        public event System.EventHandler<SeltevanWS_register_productCompletedEventArgs> SeltevanWS_register_productCompleted;

        public event System.EventHandler<SeltevanWS_deauthorize_productCompletedEventArgs> SeltevanWS_deauthorize_productCompleted;
        
        public SeltevanRegistrationClient() {
        }
        
        public SeltevanRegistrationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SeltevanRegistrationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SeltevanRegistrationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SeltevanRegistrationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string test_wcf_service(string value) {
            return base.Channel.test_wcf_service(value);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Begintest_wcf_service(string value, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Begintest_wcf_service(value, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string Endtest_wcf_service(System.IAsyncResult result) {
            return base.Channel.Endtest_wcf_service(result);
        }
        
        private System.IAsyncResult OnBegintest_wcf_service(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string value = ((string)(inValues[0]));
            return this.Begintest_wcf_service(value, callback, asyncState);
        }
        
        private object[] OnEndtest_wcf_service(System.IAsyncResult result) {
            string retVal = this.Endtest_wcf_service(result);
            return new object[] {
                    retVal};
        }
        
        private void Ontest_wcf_serviceCompleted(object state) {
            if ((this.test_wcf_serviceCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.test_wcf_serviceCompleted(this, new test_wcf_serviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void test_wcf_serviceAsync(string value) {
            this.test_wcf_serviceAsync(value, null);
        }
        
        public void test_wcf_serviceAsync(string value, object userState) {
            if ((this.onBegintest_wcf_serviceDelegate == null)) {
                this.onBegintest_wcf_serviceDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBegintest_wcf_service);
            }
            if ((this.onEndtest_wcf_serviceDelegate == null)) {
                this.onEndtest_wcf_serviceDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndtest_wcf_service);
            }
            if ((this.ontest_wcf_serviceCompletedDelegate == null)) {
                this.ontest_wcf_serviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.Ontest_wcf_serviceCompleted);
            }
            base.InvokeAsync(this.onBegintest_wcf_serviceDelegate, new object[] {
                        value}, this.onEndtest_wcf_serviceDelegate, this.ontest_wcf_serviceCompletedDelegate, userState);
        }
        
        public string getLatestVersion(string value) {
            return base.Channel.getLatestVersion(value);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetLatestVersion(string value, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetLatestVersion(value, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetLatestVersion(System.IAsyncResult result) {
            return base.Channel.EndgetLatestVersion(result);
        }
        
        private System.IAsyncResult OnBegingetLatestVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string value = ((string)(inValues[0]));
            return this.BegingetLatestVersion(value, callback, asyncState);
        }
        
        private object[] OnEndgetLatestVersion(System.IAsyncResult result) {
            string retVal = this.EndgetLatestVersion(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetLatestVersionCompleted(object state) {
            if ((this.getLatestVersionCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.getLatestVersionCompleted(this, new getLatestVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getLatestVersionAsync(string value) {
            this.getLatestVersionAsync(value, null);
        }
        
        public void getLatestVersionAsync(string value, object userState) {
            if ((this.onBegingetLatestVersionDelegate == null)) {
                this.onBegingetLatestVersionDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBegingetLatestVersion);
            }
            if ((this.onEndgetLatestVersionDelegate == null)) {
                this.onEndgetLatestVersionDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndgetLatestVersion);
            }
            if ((this.ongetLatestVersionCompletedDelegate == null)) {
                this.ongetLatestVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetLatestVersionCompleted);
            }
            base.InvokeAsync(this.onBegingetLatestVersionDelegate, new object[] {
                        value}, this.onEndgetLatestVersionDelegate, this.ongetLatestVersionCompletedDelegate, userState);
        }
        
        public string getMachineExpirationDateAndVersion(string value) {
            return base.Channel.getMachineExpirationDateAndVersion(value);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMachineExpirationDateAndVersion(string value, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMachineExpirationDateAndVersion(value, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetMachineExpirationDateAndVersion(System.IAsyncResult result) {
            return base.Channel.EndgetMachineExpirationDateAndVersion(result);
        }
        
        private System.IAsyncResult OnBegingetMachineExpirationDateAndVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string value = ((string)(inValues[0]));
            return this.BegingetMachineExpirationDateAndVersion(value, callback, asyncState);
        }
        
        private object[] OnEndgetMachineExpirationDateAndVersion(System.IAsyncResult result) {
            string retVal = this.EndgetMachineExpirationDateAndVersion(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMachineExpirationDateAndVersionCompleted(object state) {
            if ((this.getMachineExpirationDateAndVersionCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.getMachineExpirationDateAndVersionCompleted(this, new getMachineExpirationDateAndVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getMachineExpirationDateAndVersionAsync(string value) {
            this.getMachineExpirationDateAndVersionAsync(value, null);
        }
        
        public void getMachineExpirationDateAndVersionAsync(string value, object userState) {
            if ((this.onBegingetMachineExpirationDateAndVersionDelegate == null)) {
                this.onBegingetMachineExpirationDateAndVersionDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBegingetMachineExpirationDateAndVersion);
            }
            if ((this.onEndgetMachineExpirationDateAndVersionDelegate == null)) {
                this.onEndgetMachineExpirationDateAndVersionDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndgetMachineExpirationDateAndVersion);
            }
            if ((this.ongetMachineExpirationDateAndVersionCompletedDelegate == null)) {
                this.ongetMachineExpirationDateAndVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMachineExpirationDateAndVersionCompleted);
            }
            base.InvokeAsync(this.onBegingetMachineExpirationDateAndVersionDelegate, new object[] {
                        value}, this.onEndgetMachineExpirationDateAndVersionDelegate, this.ongetMachineExpirationDateAndVersionCompletedDelegate, userState);
        }
        
        public CompositeType GetDataUsingDataContract(CompositeType composite) {
            return base.Channel.GetDataUsingDataContract(composite);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetDataUsingDataContract(CompositeType composite, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetDataUsingDataContract(composite, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public CompositeType EndGetDataUsingDataContract(System.IAsyncResult result) {
            return base.Channel.EndGetDataUsingDataContract(result);
        }
        
        private System.IAsyncResult OnBeginGetDataUsingDataContract(object[] inValues, System.AsyncCallback callback, object asyncState) {
            CompositeType composite = ((CompositeType)(inValues[0]));
            return this.BeginGetDataUsingDataContract(composite, callback, asyncState);
        }
        
        private object[] OnEndGetDataUsingDataContract(System.IAsyncResult result) {
            CompositeType retVal = this.EndGetDataUsingDataContract(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetDataUsingDataContractCompleted(object state) {
            if ((this.GetDataUsingDataContractCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.GetDataUsingDataContractCompleted(this, new GetDataUsingDataContractCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetDataUsingDataContractAsync(CompositeType composite) {
            this.GetDataUsingDataContractAsync(composite, null);
        }
        
        public void GetDataUsingDataContractAsync(CompositeType composite, object userState) {
            if ((this.onBeginGetDataUsingDataContractDelegate == null)) {
                this.onBeginGetDataUsingDataContractDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginGetDataUsingDataContract);
            }
            if ((this.onEndGetDataUsingDataContractDelegate == null)) {
                this.onEndGetDataUsingDataContractDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndGetDataUsingDataContract);
            }
            if ((this.onGetDataUsingDataContractCompletedDelegate == null)) {
                this.onGetDataUsingDataContractCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetDataUsingDataContractCompleted);
            }
            base.InvokeAsync(this.onBeginGetDataUsingDataContractDelegate, new object[] {
                        composite}, this.onEndGetDataUsingDataContractDelegate, this.onGetDataUsingDataContractCompletedDelegate, userState);
        }
        
        public us_state[] SeltevanWS_Get_us_states() {
            return base.Channel.SeltevanWS_Get_us_states();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_Get_us_states(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_Get_us_states(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public us_state[] EndSeltevanWS_Get_us_states(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_Get_us_states(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_Get_us_states(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginSeltevanWS_Get_us_states(callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_Get_us_states(System.IAsyncResult result) {
            us_state[] retVal = this.EndSeltevanWS_Get_us_states(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_Get_us_statesCompleted(object state) {
            if ((this.SeltevanWS_Get_us_statesCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_Get_us_statesCompleted(this, new SeltevanWS_Get_us_statesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_Get_us_statesAsync() {
            this.SeltevanWS_Get_us_statesAsync(null);
        }
        
        public void SeltevanWS_Get_us_statesAsync(object userState) {
            if ((this.onBeginSeltevanWS_Get_us_statesDelegate == null)) {
                this.onBeginSeltevanWS_Get_us_statesDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_Get_us_states);
            }
            if ((this.onEndSeltevanWS_Get_us_statesDelegate == null)) {
                this.onEndSeltevanWS_Get_us_statesDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_Get_us_states);
            }
            if ((this.onSeltevanWS_Get_us_statesCompletedDelegate == null)) {
                this.onSeltevanWS_Get_us_statesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_Get_us_statesCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_Get_us_statesDelegate, null, this.onEndSeltevanWS_Get_us_statesDelegate, this.onSeltevanWS_Get_us_statesCompletedDelegate, userState);
        }
        
        public world_country[] SeltevanWS_Get_world_countries() {
            return base.Channel.SeltevanWS_Get_world_countries();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_Get_world_countries(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_Get_world_countries(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public world_country[] EndSeltevanWS_Get_world_countries(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_Get_world_countries(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_Get_world_countries(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginSeltevanWS_Get_world_countries(callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_Get_world_countries(System.IAsyncResult result) {
            world_country[] retVal = this.EndSeltevanWS_Get_world_countries(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_Get_world_countriesCompleted(object state) {
            if ((this.SeltevanWS_Get_world_countriesCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_Get_world_countriesCompleted(this, new SeltevanWS_Get_world_countriesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_Get_world_countriesAsync() {
            this.SeltevanWS_Get_world_countriesAsync(null);
        }
        
        public void SeltevanWS_Get_world_countriesAsync(object userState) {
            if ((this.onBeginSeltevanWS_Get_world_countriesDelegate == null)) {
                this.onBeginSeltevanWS_Get_world_countriesDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_Get_world_countries);
            }
            if ((this.onEndSeltevanWS_Get_world_countriesDelegate == null)) {
                this.onEndSeltevanWS_Get_world_countriesDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_Get_world_countries);
            }
            if ((this.onSeltevanWS_Get_world_countriesCompletedDelegate == null)) {
                this.onSeltevanWS_Get_world_countriesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_Get_world_countriesCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_Get_world_countriesDelegate, null, this.onEndSeltevanWS_Get_world_countriesDelegate, this.onSeltevanWS_Get_world_countriesCompletedDelegate, userState);
        }
        
        public string SeltevanWS_get_product_registration(string seltevan_key, int registration_id) {
            return base.Channel.SeltevanWS_get_product_registration(seltevan_key, registration_id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_get_product_registration(string seltevan_key, int registration_id, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_get_product_registration(seltevan_key, registration_id, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndSeltevanWS_get_product_registration(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_get_product_registration(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_get_product_registration(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string seltevan_key = ((string)(inValues[0]));
            int registration_id = ((int)(inValues[1]));
            return this.BeginSeltevanWS_get_product_registration(seltevan_key, registration_id, callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_get_product_registration(System.IAsyncResult result) {
            string retVal = this.EndSeltevanWS_get_product_registration(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_get_product_registrationCompleted(object state) {
            if ((this.SeltevanWS_get_product_registrationCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_get_product_registrationCompleted(this, new SeltevanWS_get_product_registrationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_get_product_registrationAsync(string seltevan_key, int registration_id) {
            this.SeltevanWS_get_product_registrationAsync(seltevan_key, registration_id, null);
        }
        
        public void SeltevanWS_get_product_registrationAsync(string seltevan_key, int registration_id, object userState) {
            if ((this.onBeginSeltevanWS_get_product_registrationDelegate == null)) {
                this.onBeginSeltevanWS_get_product_registrationDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_get_product_registration);
            }
            if ((this.onEndSeltevanWS_get_product_registrationDelegate == null)) {
                this.onEndSeltevanWS_get_product_registrationDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_get_product_registration);
            }
            if ((this.onSeltevanWS_get_product_registrationCompletedDelegate == null)) {
                this.onSeltevanWS_get_product_registrationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_get_product_registrationCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_get_product_registrationDelegate, new object[] {
                        seltevan_key,
                        registration_id}, this.onEndSeltevanWS_get_product_registrationDelegate, this.onSeltevanWS_get_product_registrationCompletedDelegate, userState);
        }
        
        public seltevan_product_registration SeltevanWS_placeholder(string seltevan_key) {
            return base.Channel.SeltevanWS_placeholder(seltevan_key);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_placeholder(string seltevan_key, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_placeholder(seltevan_key, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public seltevan_product_registration EndSeltevanWS_placeholder(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_placeholder(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_placeholder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string seltevan_key = ((string)(inValues[0]));
            return this.BeginSeltevanWS_placeholder(seltevan_key, callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_placeholder(System.IAsyncResult result) {
            seltevan_product_registration retVal = this.EndSeltevanWS_placeholder(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_placeholderCompleted(object state) {
            if ((this.SeltevanWS_placeholderCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_placeholderCompleted(this, new SeltevanWS_placeholderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_placeholderAsync(string seltevan_key) {
            this.SeltevanWS_placeholderAsync(seltevan_key, null);
        }
        
        public void SeltevanWS_placeholderAsync(string seltevan_key, object userState) {
            if ((this.onBeginSeltevanWS_placeholderDelegate == null)) {
                this.onBeginSeltevanWS_placeholderDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_placeholder);
            }
            if ((this.onEndSeltevanWS_placeholderDelegate == null)) {
                this.onEndSeltevanWS_placeholderDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_placeholder);
            }
            if ((this.onSeltevanWS_placeholderCompletedDelegate == null)) {
                this.onSeltevanWS_placeholderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_placeholderCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_placeholderDelegate, new object[] {
                        seltevan_key}, this.onEndSeltevanWS_placeholderDelegate, this.onSeltevanWS_placeholderCompletedDelegate, userState);
        }
        
        public MachineProductUsage SeltevanWS_placeholderForMachine(string seltevan_key) {
            return base.Channel.SeltevanWS_placeholderForMachine(seltevan_key);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_placeholderForMachine(string seltevan_key, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_placeholderForMachine(seltevan_key, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public MachineProductUsage EndSeltevanWS_placeholderForMachine(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_placeholderForMachine(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_placeholderForMachine(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string seltevan_key = ((string)(inValues[0]));
            return this.BeginSeltevanWS_placeholderForMachine(seltevan_key, callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_placeholderForMachine(System.IAsyncResult result) {
            MachineProductUsage retVal = this.EndSeltevanWS_placeholderForMachine(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_placeholderForMachineCompleted(object state) {
            if ((this.SeltevanWS_placeholderForMachineCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_placeholderForMachineCompleted(this, new SeltevanWS_placeholderForMachineCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_placeholderForMachineAsync(string seltevan_key) {
            this.SeltevanWS_placeholderForMachineAsync(seltevan_key, null);
        }
        
        public void SeltevanWS_placeholderForMachineAsync(string seltevan_key, object userState) {
            if ((this.onBeginSeltevanWS_placeholderForMachineDelegate == null)) {
                this.onBeginSeltevanWS_placeholderForMachineDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_placeholderForMachine);
            }
            if ((this.onEndSeltevanWS_placeholderForMachineDelegate == null)) {
                this.onEndSeltevanWS_placeholderForMachineDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_placeholderForMachine);
            }
            if ((this.onSeltevanWS_placeholderForMachineCompletedDelegate == null)) {
                this.onSeltevanWS_placeholderForMachineCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_placeholderForMachineCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_placeholderForMachineDelegate, new object[] {
                        seltevan_key}, this.onEndSeltevanWS_placeholderForMachineDelegate, this.onSeltevanWS_placeholderForMachineCompletedDelegate, userState);
        }
        
        public string SeltevanWS_register_product(string inreg, string product_code) {
            return base.Channel.SeltevanWS_register_product(inreg, product_code);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_register_product(string inreg, string product_code, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_register_product(inreg, product_code, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndSeltevanWS_register_product(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_register_product(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_register_product(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string inreg = ((string)(inValues[0]));
            string product_code = ((string)(inValues[1]));
            return this.BeginSeltevanWS_register_product(inreg, product_code, callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_register_product(System.IAsyncResult result) {
            string retVal = this.EndSeltevanWS_register_product(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_register_productCompleted(object state) {
            if ((this.SeltevanWS_register_productCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_register_productCompleted(this, new SeltevanWS_register_productCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_register_productAsync(string inreg, string product_code) {
            this.SeltevanWS_register_productAsync(inreg, product_code, null);
        }
        
        public void SeltevanWS_register_productAsync(string inreg, string product_code, object userState) {
            if ((this.onBeginSeltevanWS_register_productDelegate == null)) {
                this.onBeginSeltevanWS_register_productDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_register_product);
            }
            if ((this.onEndSeltevanWS_register_productDelegate == null)) {
                this.onEndSeltevanWS_register_productDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_register_product);
            }
            if ((this.onSeltevanWS_register_productCompletedDelegate == null)) {
                this.onSeltevanWS_register_productCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_register_productCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_register_productDelegate, new object[] {
                        inreg,
                        product_code}, this.onEndSeltevanWS_register_productDelegate, this.onSeltevanWS_register_productCompletedDelegate, userState);
        }
        
        public string SeltevanWS_deauthorize_product(string inreg, string product_code) {
            return base.Channel.SeltevanWS_deauthorize_product(inreg, product_code);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSeltevanWS_deauthorize_product(string inreg, string product_code, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSeltevanWS_deauthorize_product(inreg, product_code, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndSeltevanWS_deauthorize_product(System.IAsyncResult result) {
            return base.Channel.EndSeltevanWS_deauthorize_product(result);
        }
        
        private System.IAsyncResult OnBeginSeltevanWS_deauthorize_product(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string inreg = ((string)(inValues[0]));
            string product_code = ((string)(inValues[1]));
            return this.BeginSeltevanWS_deauthorize_product(inreg, product_code, callback, asyncState);
        }
        
        private object[] OnEndSeltevanWS_deauthorize_product(System.IAsyncResult result) {
            string retVal = this.EndSeltevanWS_deauthorize_product(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSeltevanWS_deauthorize_productCompleted(object state) {
            if ((this.SeltevanWS_deauthorize_productCompleted != null)) {
                System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISeltevanRegistration>.InvokeAsyncCompletedEventArgs)(state));
                this.SeltevanWS_deauthorize_productCompleted(this, new SeltevanWS_deauthorize_productCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SeltevanWS_deauthorize_productAsync(string inreg, string product_code) {
            this.SeltevanWS_deauthorize_productAsync(inreg, product_code, null);
        }
        
        public void SeltevanWS_deauthorize_productAsync(string inreg, string product_code, object userState) {
            if ((this.onBeginSeltevanWS_deauthorize_productDelegate == null)) {
                this.onBeginSeltevanWS_deauthorize_productDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.BeginOperationDelegate(this.OnBeginSeltevanWS_deauthorize_product);
            }
            if ((this.onEndSeltevanWS_deauthorize_productDelegate == null)) {
                this.onEndSeltevanWS_deauthorize_productDelegate = new System.ServiceModel.ClientBase<ISeltevanRegistration>.EndOperationDelegate(this.OnEndSeltevanWS_deauthorize_product);
            }
            if ((this.onSeltevanWS_deauthorize_productCompletedDelegate == null)) {
                this.onSeltevanWS_deauthorize_productCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSeltevanWS_deauthorize_productCompleted);
            }
            base.InvokeAsync(this.onBeginSeltevanWS_deauthorize_productDelegate, new object[] {
                        inreg,
                        product_code}, this.onEndSeltevanWS_deauthorize_productDelegate, this.onSeltevanWS_deauthorize_productCompletedDelegate, userState);
        }
    }
}
