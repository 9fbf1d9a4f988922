namespace LanraRio.LanraRioServerService {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WebServiceSoap", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LogBase))]
    public class WebService : System.Web.Services.Protocols.SoapHttpClientProtocol, IProxyProgressExtension {

        private System.Net.WebResponse mResponse;

        private string m_requestGuid;

        public ProgressDelegate progressDelegate;

        protected override System.Net.WebResponse GetWebResponse(System.Net.WebRequest request)
        {
            this.mResponse = base.GetWebResponse(request);
            return this.mResponse;
        }		

        public string RequestGuid {
            get {
                return m_requestGuid;
            }
            set
            {
                m_requestGuid = value;
            }
        }

        public long ResponseContentLength {
            get {
                return this.mResponse.ContentLength;
            }
        }

        public ProgressDelegate Callback {
            get {
                return progressDelegate;
            }
        }
        
        public WebService() {
            this.Url = "https://diagservice.example/lanrario/LanraRio007.asmx";
        }
        
		public WebService(string url) {
            this.Url = url;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SaveLog", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [LanraRio.ProgressExtension()]
        public void SaveLog(string userName, string password, Log log) {
            this.Invoke("SaveLog", new object[] {
                        userName,
                        password,
                        log});
        }
        
        public System.IAsyncResult BeginSaveLog(string userName, string password, Log log, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveLog", new object[] {
                        userName,
                        password,
                        log}, callback, asyncState);
        }
        
        public void EndSaveLog(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ValidateUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserWithRoles ValidateUser(UserWithRoles userWithRoles) {
            object[] results = this.Invoke("ValidateUser", new object[] {
                        userWithRoles});
            return ((UserWithRoles)(results[0]));
        }
        
        public System.IAsyncResult BeginValidateUser(UserWithRoles userWithRoles, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateUser", new object[] {
                        userWithRoles}, callback, asyncState);
        }
        
        public UserWithRoles EndValidateUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserWithRoles)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ValidateUser2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserWithRoles ValidateUser2(UserWithRoles userWithRoles, UserConfiguration userConfiguration) {
            object[] results = this.Invoke("ValidateUser2", new object[] {
                        userWithRoles,
                        userConfiguration});
            return ((UserWithRoles)(results[0]));
        }
        
        public System.IAsyncResult BeginValidateUser2(UserWithRoles userWithRoles, UserConfiguration userConfiguration, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateUser2", new object[] {
                        userWithRoles,
                        userConfiguration}, callback, asyncState);
        }
        
        public UserWithRoles EndValidateUser2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserWithRoles)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RegisterNewAccount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserWithRoles RegisterNewAccount(UserWithRoles userWithRoles) {
            object[] results = this.Invoke("RegisterNewAccount", new object[] {
                        userWithRoles});
            return ((UserWithRoles)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterNewAccount(UserWithRoles userWithRoles, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterNewAccount", new object[] {
                        userWithRoles}, callback, asyncState);
        }
        
        public UserWithRoles EndRegisterNewAccount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserWithRoles)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RegisterNewAccount2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserWithRoles RegisterNewAccount2(UserWithRoles userWithRoles, UserConfiguration userConfiguration) {
            object[] results = this.Invoke("RegisterNewAccount2", new object[] {
                        userWithRoles,
                        userConfiguration});
            return ((UserWithRoles)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterNewAccount2(UserWithRoles userWithRoles, UserConfiguration userConfiguration, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterNewAccount2", new object[] {
                        userWithRoles,
                        userConfiguration}, callback, asyncState);
        }
        
        public UserWithRoles EndRegisterNewAccount2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserWithRoles)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateDeviceStatus", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RemoteDevice UpdateDeviceStatus(RemoteDevice updatedRemoteDevice, string password) {
            object[] results = this.Invoke("UpdateDeviceStatus", new object[] {
                        updatedRemoteDevice,
                        password});
            return ((RemoteDevice)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateDeviceStatus(RemoteDevice updatedRemoteDevice, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateDeviceStatus", new object[] {
                        updatedRemoteDevice,
                        password}, callback, asyncState);
        }
        
        public RemoteDevice EndUpdateDeviceStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RemoteDevice)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateDeviceStatusAndGetDevices", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RemoteDevice[] UpdateDeviceStatusAndGetDevices(RemoteDevice updatedRemoteDevice, string password)
		{
			object[] results = this.Invoke("UpdateDeviceStatusAndGetDevices", new object[] {
                        updatedRemoteDevice,
                        password});
			return ((RemoteDevice[])(results[0]));
		}
        
        public System.IAsyncResult BeginUpdateDeviceStatusAndGetDevices(RemoteDevice updatedRemoteDevice, string password, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("UpdateDeviceStatusAndGetDevices", new object[] {
                        updatedRemoteDevice,
                        password}, callback, asyncState);
		}
        
        public RemoteDevice[] EndUpdateDeviceStatusAndGetDevices(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RemoteDevice[])(results[0]));
        }
    }
}
