/*
 * Main screen contract between its caller and the platform activity. The caller invokes its
 * methods to show dialogs, bank values, gauges, thermometers, logs, map locations and chat. The
 * view reports user input back through events. Many dialogs pair a Show method with a confirmation
 * event, such as ShowUpdateProgramConfirmDialog with ProgramUpdateConfirmed or
 * ShowDeleteLogConfirmDialog with DeleteLogConfirmed.
 */
using System;
using System.Collections.Generic;

namespace LanraRio
{
	public interface ILanraRioActivity
	{
		event Action Started;

		event Action Stopped;

		event Action EcuPowerClicked;

		void ShowUpdateProgramConfirmDialog (DialogSettings dialogSetting);

		event Action ProgramUpdateConfirmed;

		void ShowAcknowledgeProgramUpdatedDialog (DialogSettings dialogSetting);

		event Action ProgramUpdatedAcknowledged;

		void Kill ();

		void ShowMessage (string message);

		void ScanBluetoothDevices ();

		event Action TermometersLinearLayoutClicked;

		event Action GaugesLinearLayoutClicked;

		event Action ConnectionStatusTextsLinearLayoutClicked;

		event Action<int> BankClicked;

		event Action<int, int> BankCommandSelected;

		event Action<int, int> BankValueTypeSelected;

		/// <summary>
		/// BanksCount gives how many banks the view holds; SetBankValue, SetBankLabel and the bank
		/// animation methods take a bank index.
		/// </summary>
		int BanksCount { get; }

		void SetBankValue (int bankIndex, string valueFormatted);

		void SetBankLabel (int bankIndex, string label);

		/// <summary>
		/// Commands and value types are passed as display strings, and the user's choice comes back
		/// through BankCommandSelected or BankValueTypeSelected.
		/// </summary>
		void ShowBankCommands (string commandsTitle, string[] commandsList);

		void ShowBankValuesTypesSelection (string selectionTitle, string[] valuesTypesList);

		void SetOneAndOnlyBankVisibility (bool oneAndOnlyVisible);

		void StartBankAnimation (int bankIndex);

		void StopBankAnimation (int bankIndex);

		/// <summary>
		/// Each chart point carries its own minimum and maximum alongside the value.
		/// </summary>
		void AddChartValue (float value, float minValue, float maxValue);

		void ResetChart ();

		void ShowValueAlarmView ();

		event Action<int, float> BankValueAlarmViewSaveButtonClicked;

		/// <summary>
		/// Thermometers and gauges are addressed by their type enum, each with setters for value,
		/// minimum, maximum and background resource; gauges also take a value scale.
		/// </summary>
		void SetTermometerValue (LanraRioActivityTermometerType termometerType, float value);

		void SetTermometerBackgroundBitmap (LanraRioActivityTermometerType termometerType, int resourceId);

		void SetTermometerMinimumValue (LanraRioActivityTermometerType termometerType, float minimumValue);

		void SetTermometerMaximumValue (LanraRioActivityTermometerType termometerType, float maximumValue);

		void SetGaugeValue (LanraRioActivityGaugeType gaugeType, float value);

		void SetGaugeMinimumValue (LanraRioActivityGaugeType gaugeType, float minimumValue);

		void SetGaugeMaximumValue (LanraRioActivityGaugeType gaugeType, float maximumValue);

		void SetGaugeBackgroundResource (LanraRioActivityGaugeType gaugeType, int resourceId);

		void SetGaugeValueScale (LanraRioActivityGaugeType gaugeType, int valueScale);

		void ShowLogsList (List<Log> logsList);

		event Action<int> LogClicked;

		void ShowLogCommands (string logsCommandsTitle, string[] logCommandsList);

		event Action<int, int> LogCommandSelected;

		void ShowDeleteLogConfirmDialog (DialogSettings dialogSettings);

		event Action<int> DeleteLogConfirmed;

		/// <summary>
		/// A progress dialog is opened with a maximum, advanced with IncrementProgressBy, and
		/// closed with DismissProgressDialog.
		/// </summary>
		void ShowProgressDialog (string title, string message, bool indeterminate, int maxProgress);

		void IncrementProgressBy (int progress);

		void DismissProgressDialog ();

		void ShowTab (LanraRioActivityTabType tabType);

		event Action MapTabSelected;

		event Action RecordLogButtonClicked;

		void StartRecordLogButtonAnimation ();

		void StopRecordLogButtonAnimation ();

		/// <summary>
		/// ECU power is shown as formatted text together with a colour of the shared ValueColor
		/// type.
		/// </summary>
		void SetEcuPowerLabelValueAndColor (string ecuPowerValueFormatted, CyraNor.ValueColor ecuPowerColor);

		void SetVINValue (string vinValueFormatted);

		void SetEngineNumberValue (string engineNumberValueFromatted);

		/// <summary>
		/// User actions form a two-level menu: UserActionClicked reports a top entry, and
		/// ShowUserActionChildren with UserActionChildSelected handles its children.
		/// </summary>
		void ShowUserActions (List<UserAction> userActionsList);

		event Action<int> UserActionClicked;

		event Action<int, int> UserActionChildSelected;

		void ShowUserActionChildren (string userActionChildrenTitle, List<UserAction> userActionChildrenList);

		event Action UserAccountNameClicked;

		void SetUserAccountName (string username);

		void ShowSignInView ();

		void ShowAcknowledgeDialog (DialogSettings dialogSetting);

		void ShowDTCCodesList (string dtcCodesTitle, List<DTCCode> dtcCodesList);

		event Action CloseButtonClicked;

		void ShowCloseConfirmDialog (DialogSettings dialogSetting);

		event Action CloseConfirmed;

		void SetEngineCheckImage (bool on);

		void ShowLambdaCalibrationView ();

		void ShowAfrChart ();

		void ShowAddLogNoteView ();

		void ShowDialogWithLocationSourceSettings (DialogSettings dialogSetting);

		void SetMapMyLocationButtonVisibility (bool visible);

		void ClearAllMapLocations ();

		void SetUserLocationOnMap (CyraNor.RemoteDevice remoteDevice);

		void NavigateToMapLocation (CyraNor.RemoteDevice remoteDevice);

		/// <summary>
		/// Chat sending passes two strings from the view; message and recipient lists are pushed to
		/// the view whole through the Update methods.
		/// </summary>
		event Action<string, string> ChatSendButtonClicked;

		event Action<CyraNor.Message> ChatMessageClicked;

		void UpdateChatMessages (List<CyraNor.Message> messagesList);

		void UpdateChatRecipients (List<CyraNor.Recipient> recipientsList);

		void SetChatStatus (bool enabled);

		void ShowNewChatMessagesReceived (int messagesCount);

		void ClearChatMessageContent ();

		void SetChatRecipient (string recipientUsername);

		/// <summary>
		/// Map users are identified by a string in both MapUserClicked and MapUserChatClicked.
		/// </summary>
		event Action<string> MapUserClicked;

		void ShowMapUserInfoDialog (DialogSettings dialogSettings);

		event Action<string> MapUserChatClicked;

		void PlaySoundNotification ();

		event Action SignInViewFinishedOk;

		event Action BluetoothDisconnectionConfirmed;

		void ShowJetNozzleTiltView ();
	}
}
