/*
 * Holds the user's unit, decimal separator, calibration and toggle settings, and loads them from
 * the data repository as soon as one is assigned. Each Change method flips or updates one setting,
 * saves all settings through the repository, raises the general Changed event and then that
 * setting's own event. DataRepository must be set before any Change call, and PushManager before
 * LastCloudMessagingId is read.
 */
using System;
using CyraNor;
using Android.Content;
using Android.Content.Res;

namespace LanraRio
{
	public class Configuration : UserConfiguration
	{
		public event Action Changed;
		
		public event Action AfrUnitChanged;
		public event Action PressureUnitChanged;
		public event Action TemperatureUnitChanged;
		public event Action DecimalSeparatorChanged;
		public event Action LambdaCalibrationChanged;
		public event Action AutoStartOnlineLocationChanged;
		public event Action ChatNotificationsChanged;

		public bool AutoStartOnlineLocationTurnedOn { get; set; }
		
		/// <summary>
		/// Preference keys under which the repository stores each setting.
		/// </summary>
		public readonly string AfrUnitTypeId = "AfrUnitType";
		public readonly string PressureUnitTypeId = "PressureUnitType";
		public readonly string TemperatureUnitTypeId = "TemperatureUnitType";
		public readonly string DecimalSeparatorTypeId = "DecimalSeparatorType";
		public readonly string LambdaCalibrationAId = "LambdaCalibrationA";
		public readonly string LambdaCalibrationBId = "LambdaCalibrationB";
		public readonly string AutoStartOnlineLocationId = "AutoStartOnlineLocation";
		public readonly string ChatNotificationsTurnedOnId = "ChatNotificationsTurnedOn";
		
		IDataRepository dataRepository;
		public IDataRepository DataRepository {
			set {
				dataRepository = value;
				// Loading runs inside the setter, so fields hold repository values right after
				// assignment.
				GetValuesFromDataRepository ();
			}
		}
		
		PushManager pushManager;
		public PushManager PushManager {
			set {
				pushManager = value;
			}
		}
		
		public Configuration () : base ()
		{
			LambdaCalibration = new LambdaCalibration ();
		}
		
		void GetValuesFromDataRepository ()
		{
			dataRepository.GetConfigurationValues (this);
		}
		
		/// <summary>
		/// A unit that is neither AFR nor Lambda is left unchanged, yet it is still saved and both
		/// events still fire; the other unit and separator toggles below behave the same way.
		/// </summary>
		public void ChangeAfrUnitType ()
		{
			if (AfrUnitType == AfrUnitType.AFR)
			{
				AfrUnitType = AfrUnitType.Lambda;
			} else if (AfrUnitType == AfrUnitType.Lambda)
			{
				AfrUnitType = AfrUnitType.AFR;
			}
			
			Save ();
			
			if (AfrUnitChanged != null)
			{
				AfrUnitChanged ();
			}
		}
		
		public void ChangePressureUnitType ()
		{
			if (PressureUnitType == PressureUnitType.kPa)
			{
				PressureUnitType = PressureUnitType.psi;
			} else if (PressureUnitType == PressureUnitType.psi)
			{
				PressureUnitType = PressureUnitType.kPa;
			}
			
			Save ();
			
			if (PressureUnitChanged != null)
			{
				PressureUnitChanged ();
			}
		}
		
		public void ChangeTemperatureUnitType ()
		{
			if (TemperatureUnitType == TemperatureUnitType.C)
			{
				TemperatureUnitType = TemperatureUnitType.F;
			} else if (TemperatureUnitType == TemperatureUnitType.F)
			{
				TemperatureUnitType = TemperatureUnitType.C;
			}
			
			Save ();
			
			if (TemperatureUnitChanged != null)
			{
				TemperatureUnitChanged ();
			}
		}
		
		public void ChangeDecimalSeparatorType ()
		{
			if (DecimalSeparatorType == DecimalSeparatorType.Dot)
			{
				DecimalSeparatorType = DecimalSeparatorType.Comma;
			} else if (DecimalSeparatorType == DecimalSeparatorType.Comma)
			{
				DecimalSeparatorType = DecimalSeparatorType.Dot;
			}
			
			Save ();
			
			if (DecimalSeparatorChanged != null)
			{
				DecimalSeparatorChanged ();
			}
		}
				
		public void ChangeAutomaticallyStartOnlineLocation ()
		{			
			// Flips the flag, so two calls restore the original value.
			AutoStartOnlineLocationTurnedOn = !AutoStartOnlineLocationTurnedOn;
			Save ();
			
			if (AutoStartOnlineLocationChanged != null)
			{
				AutoStartOnlineLocationChanged ();
			}
		}
		
		public void ChangeChatNotifications ()
		{			
			ChatNotificationsTurnedOn = !ChatNotificationsTurnedOn;
			Save ();
			
			if (ChatNotificationsChanged != null)
			{
				ChatNotificationsChanged ();
			}
		}
		
		public void ChangeLambdaCalibration (LambdaCalibration lambdaCalibration)
		{
			// Saves and notifies only when LambdaCalibration.Change returns true.
			if (LambdaCalibration.Change (lambdaCalibration))
			{
				Save ();
				
				if (LambdaCalibrationChanged != null)
				{
					LambdaCalibrationChanged ();
				}
			}
		}
		
		/// <summary>
		/// Writes every setting, not just the changed one, and raises Changed before the caller
		/// raises its specific event.
		/// </summary>
		void Save ()
		{
			dataRepository.SaveConfigurationValues (this);
			
			FireChanged ();
		}
		
		void FireChanged ()
		{
			if (Changed != null)
			{
				Changed ();
			}
		}

		public override MobileType LastMobileType {
			get {
				return MobileType.Android;
			}
			set {
				//nothing, it is always Android here
			}
		}
		
		public override string LastCloudMessagingId {
			get {
				// Reads the id from the push manager on every get, and values assigned to this
				// property are discarded.
				return pushManager.GetRegistrationId ();
			}
			set {
			}
		}
	}
}
