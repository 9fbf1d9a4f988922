namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LogType {
        
        /// <remarks/>
        Engine,
        
        /// <remarks/>
        CAN,
        
        /// <remarks/>
        AllCAN,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum PressureUnitType {
        
        /// <remarks/>
        kPa,
        
        /// <remarks/>
        psi,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum TemperatureUnitType {
        
        /// <remarks/>
        C,
        
        /// <remarks/>
        F,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum DecimalSeparatorType {
        
        /// <remarks/>
        Comma,
        
        /// <remarks/>
        Dot,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum AfrUnitType {
        
        /// <remarks/>
        Lambda,
        
        /// <remarks/>
        AFR,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum MessageStatus {
        
        /// <remarks/>
        ToSend,
        
        /// <remarks/>
        Sent,
        
        /// <remarks/>
        Received,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum MobileType {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Android,
        
        /// <remarks/>
        IOS,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LogSpeedType {
        
        /// <remarks/>
        Normal,
        
        /// <remarks/>
        Fast,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LogDataVersionType {
        
        /// <remarks/>
        CANbytes,
        
        /// <remarks/>
        StatusBytesFormat_1,
        
        /// <remarks/>
        StatusBytesFormat_2,
        
        /// <remarks/>
        StatusBytesFormat_3,
        
        /// <remarks/>
        StatusBytesFormat_4,
        
        /// <remarks/>
        StatusBytesFormat_5,
        
        /// <remarks/>
        StatusBytesFormat_6,
        
        /// <remarks/>
        StatusBytesFormat_6tp,
        
        /// <remarks/>
        StatusBytesFormat_7,
        
        /// <remarks/>
        StatusBytesFormat_8,
        
        /// <remarks/>
        StatusBytesFormat_9,
        
        /// <remarks/>
        StatusBytesFormat_10,
        
        /// <remarks/>
        StatusBytesFormat_11,
        
        /// <remarks/>
        StatusBytesFormat_12,
        
        /// <remarks/>
        StatusBytesFormat_13,
        
        /// <remarks/>
        StatusBytesFormat_14,
        
        /// <remarks/>
        StatusBytesFormat_15,
        
        /// <remarks/>
        StatusBytesFormat_16,
        
        /// <remarks/>
        StatusBytesFormat_17,
        
        /// <remarks/>
        StatusBytesFormat_18,
        
        /// <remarks/>
        StatusBytesFormat_19,
        
        /// <remarks/>
        StatusBytesFormat_20,
        
        /// <remarks/>
        StatusBytesFormat_21,
        
        /// <remarks/>
        StatusBytesFormat_22,
        
        /// <remarks/>
        StatusBytesFormat_23,
        
        /// <remarks/>
        StatusBytesFormat_24,
        
        /// <remarks/>
        StatusBytesFormat_25,
        
        /// <remarks/>
        StatusBytesFormat_26,
        
        /// <remarks/>
        StatusBytesFormat_27,
        
        /// <remarks/>
        StatusBytesFormat_28,
        
        /// <remarks/>
        StatusBytesFormat_29,
        
        /// <remarks/>
        StatusBytesFormat_30,
        
        /// <remarks/>
        StatusBytesFormat_31,
        
        /// <remarks/>
        StatusBytesFormat_32,
        
        /// <remarks/>
        StatusBytesFormat_33,
        
        /// <remarks/>
        StatusBytesFormat_34,
        
        /// <remarks/>
        StatusBytesFormat_35,
        
        /// <remarks/>
        StatusBytesFormat_36,
        
        /// <remarks/>
        StatusBytesFormat_37,
        
        /// <remarks/>
        StatusBytesFormat_38,
        
        /// <remarks/>
        StatusBytesFormat_39,
        
        /// <remarks/>
        StatusBytesFormat_40,
        
        /// <remarks/>
        StatusBytesFormat_41,
        
        /// <remarks/>
        StatusBytesFormat_42,
        
        /// <remarks/>
        StatusBytesFormat_43,
        
        /// <remarks/>
        StatusBytesFormat_44,
        
        /// <remarks/>
        StatusBytesFormat_45,
        
        /// <remarks/>
        StatusBytesFormat_46,
        
        /// <remarks/>
        StatusBytesFormat_47,
        
        /// <remarks/>
        StatusBytesFormat_48,
        
        /// <remarks/>
        StatusBytesFormat_49,
        
        /// <remarks/>
        StatusBytesFormat_50,
        
        /// <remarks/>
        StatusBytesFormat_51,
        
        /// <remarks/>
        StatusBytesFormat_52,
        
        /// <remarks/>
        StatusBytesFormat_53,
        
        /// <remarks/>
        StatusBytesFormat_54,
        
        /// <remarks/>
        StatusBytesFormat_55,
        
        /// <remarks/>
        StatusBytesFormat_56,
        
        /// <remarks/>
        StatusBytesFormat_57,
        
        /// <remarks/>
        StatusBytesFormat_58,
        
        /// <remarks/>
        StatusBytesFormat_59,
        
        /// <remarks/>
        StatusBytesFormat_60,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LogEcuType {
        
        /// <remarks/>
        Siemens,
        
        /// <remarks/>
        Bosch,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum RoleName {
        
        /// <remarks/>
        Admin,
        
        /// <remarks/>
        Authorized,
        
        /// <remarks/>
        DownloadLogs,
        
        /// <remarks/>
        OnlineLog,
        
        /// <remarks/>
        ReadDTC,
        
        /// <remarks/>
        ClearDTC,
        
        /// <remarks/>
        KeepClearedDTC,
        
        /// <remarks/>
        ResetWorkingHours,
        
        /// <remarks/>
        CodeKey,
        
        /// <remarks/>
        ReFlashECMTune,
        
        /// <remarks/>
        ReFlashECMOrg,
        
        /// <remarks/>
        ResetThrottle,
        
        /// <remarks/>
        Activations,
        
        /// <remarks/>
        History,
        
        /// <remarks/>
        DealerMode,
        
        /// <remarks/>
        LogCAN,
        
        /// <remarks/>
        OnlineLocation,
    }
}

namespace LanraRio.LanraRioServerService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LanguageType {
        
        /// <remarks/>
        English,
    }
}
