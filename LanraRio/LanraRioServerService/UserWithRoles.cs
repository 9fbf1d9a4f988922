namespace LanraRio.LanraRioServerService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UserWithRoles {
        public string UserName;
        public System.DateTime RegistrationDate;
        public System.DateTime LastSignInDate;
        public UserRole[] UserRoles;
        public bool[] Roles;
        public string Password;
        public bool SavePassword;
        public string Message;
        public bool Error;
        public string Hash;
    }
}
