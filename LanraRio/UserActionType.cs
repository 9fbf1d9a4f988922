namespace LanraRio
{
	/// <summary>
	/// Entries of the user action menu. Section headers such as Activations and Configuration sit
	/// just before their child entries, and several names match server RoleName values.
	/// </summary>
	public enum UserActionType
	{
		None,

		OnlineLocation,

		OnlineLog,

		ReadDTC,

		ClearDTC,

		KeepClearedDTC,

		ResetWorkingHours,

		CodeKey,

		ReFlashECMTune,

		ReFlashECMOrg,

		ResetThrottle,

		// Activations
		Activations,

		ActivateFuelPump,

		ActivateCoil1,

		ActivateCoil2,

		ActivateCoil3,

		ActivateInjector1,

		ActivateInjector2,

		ActivateInjector3,

		History,

		// Dealer mode
		DealerMode,

		// Log CAN messages
		LogCANMessages,

		LogAllCAN250,

		LogAllCAN500,

		// Speed
		ScanSpeed,

		LogCAN,

		// Configuration
		Configuration,

		DecimalSeparator,

		AfrUnit,

		PressureUnit,

		TemperatureUnit,

		LambdaCalibration,

		// Auto-start online location
		AutoStartOnlineLocation,

		// Chat
		ChatNotifications,

		// Jet nozzle tilt
		JetNozzleTilt
	}
}
