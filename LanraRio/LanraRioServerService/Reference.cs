using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LanraRio.LanraRioServerService
{
	[Serializable]
	[XmlInclude(typeof(Log))]
	[DebuggerStepThrough]
	[XmlType(Namespace = "http://tempuri.org/")]
	[DesignerCategory("code")]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	public abstract class LogBase
	{
		public LogType Type;
		public LogDataVersionType DataVersionType;
		public LogEcuType EcuType;
		public LogSpeedType SpeedType;
		public string Notes;
		public string Vin;
		public string EngineNumber;
		public string SerialNumber;
		public DateTime CreationDate;
		[XmlElement(DataType = "base64Binary")]
		public byte[] ValuesData;
		public int ValuePacketsCount;
	}
	
	[Serializable]
	[DesignerCategory("code")]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[XmlType(Namespace = "http://tempuri.org/")]
	[DebuggerStepThrough]
	public class Log : LogBase
	{
		public int LogId;
		public Guid UserId;
		public string UserName;
		public DateTime UploadDate;
		public int TypeKey;
		public int DataVersionTypeKey;
		public int EcuTypeKey;
		public int SpeedTypeKey;
	}
	
	[Serializable]
	[DebuggerStepThrough]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class Message
	{
		public int MessageId;
		public string From;
		public string To;
		public string Content;
		public MessageStatus Status;
		public DateTimeUTC DateTimeUTC;
		public bool NotificationSent;
		public int StatusKey;
	}
	
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DebuggerStepThrough]
	public class DateTimeUTC
	{
		public int DateTimeUTCId;
		public string UTCString;
	}
	
	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class Location
	{
		public int LocationId;
		public double Latitude;
		public double Longitude;
		public DateTimeUTC LastUpdateDateUTC;
	}
	
	[Serializable]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[XmlType(Namespace = "http://tempuri.org/")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class RemoteCommand
	{
		public bool Executing;
	}
	
	[Serializable]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	[DebuggerStepThrough]
	public class DeviceState
	{
		public bool KeepClearedDTCOn;
	}
	
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	[DebuggerStepThrough]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	public class OnlineLog
	{
		public int OnlineLogId;
		public LogDataVersionType DataVersion;
		public LogEcuType EcuType;
		[XmlElement(DataType = "base64Binary")]
		public byte[] Data;
		public int DataVersionTypeKey;
		public int EcuTypeKey;
	}
	
	[Serializable]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class RemoteDevice
	{
		public int RemoteDeviceId;
		public bool Myself;
		public string UserName;
		public DateTimeUTC LastUpdateDateUTC;
		public bool Online;
		public OnlineLog OnlineLog;
		public DeviceState State;
		public RemoteCommand ChangeKeepClearedDTCCommand;
		public RemoteCommand ClearDTCCommand;
		public Location Location;
		public bool OnlineLocationTurnedOn;
		public bool OnlineLogTurnedOn;
		public Message[] Messages;
	}
	
	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class LambdaCalibration
	{
		public float A;
		public float B;
	}
	
	[Serializable]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	[DebuggerStepThrough]
	public class UserConfiguration
	{
		public int UserConfigurationId;
		public string UserName;
		public AfrUnitType AfrUnitType;
		public int AfrUnitTypeKey;
		public TemperatureUnitType TemperatureUnitType;
		public int TemperatureUnitTypeKey;
		public PressureUnitType PressureUnitType;
		public int PressureUnitTypeKey;
		public DecimalSeparatorType DecimalSeparatorType;
		public int DecimalSeparatorTypeKey;
		public LanguageType LanguageType;
		public int LanguageTypeKey;
		public LambdaCalibration LambdaCalibration;
		public double LambdaCalibrationA;
		public double LambdaCalibrationB;
		public bool ChatNotificationsTurnedOn;
		public MobileType LastMobileType;
		public int LastMobileTypeKey;
		public string LastCloudMessagingId;
	}
	
	[Serializable]
	[GeneratedCode("XamarinStudio", "4.0.0.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://tempuri.org/")]
	public class UserRole
	{
		public RoleName RoleName;
		public bool InRole;
	}
}
