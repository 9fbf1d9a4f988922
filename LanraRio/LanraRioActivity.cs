/*
 * Renders the state and dialogs that the Controller pushes into it, and turns each touch into one
 * of its events. Most setters are wrapped in RunOnUiThread, so they can be called from any thread
 * and are queued onto the UI thread. A tap on a bank, log, action or map marker is remembered in a
 * field, so a later dialog choice or another screen can be tied back to it. OnCreate builds the
 * tabs, finds the views, attaches the handlers and creates the Controller last. OnActivityResult
 * turns the results of the sign-in and alarm screens back into events.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using PushSharp.Client;

namespace LanraRio
{
	/// <summary>
	/// The main screen. It only shows what the Controller sets and reports the user's touches
	/// through its events; the indexes of the bank, log and action last tapped go with them.
	/// </summary>
	[Activity(Label="LanraRio", MainLauncher=true, Icon="@drawable/app_icon", ConfigurationChanges=ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
	public class LanraRioActivity : Activity, ILanraRioActivity, IGcmService
	{
		// Bank index -1 is the one and only bank, so each array is read at bankIndex + 1.
		static readonly int[] bankLayoutIds = { Resource.Id.oneValue, Resource.Id.bankLayout0, Resource.Id.bankLayout1, Resource.Id.bankLayout2,
			Resource.Id.bankLayout3, Resource.Id.bankLayout4, Resource.Id.bankLayout5, Resource.Id.bankLayout6, Resource.Id.bankLayout7 };
		/// <summary>
		/// Same layout as bankLayoutIds. For example, SetBankLabel(3, ...) reads element 4, which
		/// is bankLabel3.
		/// </summary>
		static readonly int[] bankLabelIds = { Resource.Id.oneValueBankLabel, Resource.Id.bankLabel0, Resource.Id.bankLabel1, Resource.Id.bankLabel2,
			Resource.Id.bankLabel3, Resource.Id.bankLabel4, Resource.Id.bankLabel5, Resource.Id.bankLabel6, Resource.Id.bankLabel7 };
		/// <summary>
		/// Same layout as bankLayoutIds, so SetBankValue(-1, ...) writes the one-value text.
		/// </summary>
		static readonly int[] bankValueIds = { Resource.Id.oneValueBankValue, Resource.Id.bankValue0, Resource.Id.bankValue1, Resource.Id.bankValue2,
			Resource.Id.bankValue3, Resource.Id.bankValue4, Resource.Id.bankValue5, Resource.Id.bankValue6, Resource.Id.bankValue7 };
		// In LanraRioActivityTabType order.
		static readonly int[] tabContentIds = { Resource.Id.gaugesLayout, Resource.Id.valuesLayout, Resource.Id.logsLayout,
			Resource.Id.mapLayout, Resource.Id.chatLayout, Resource.Id.actionsLayout };

		/// <summary>
		/// Static, so it outlives this instance. Every OnCreate replaces it with a Controller bound
		/// to the new activity.
		/// </summary>
		static Controller controller;

		TabHost tabHost;
		/// <summary>
		/// Filled in OnCreate in the order Pressure, Rpm, Throttle, Afr. A
		/// LanraRioActivityGaugeType value is used as the position in this array.
		/// </summary>
		GaugeView[] gauges;
		/// <summary>
		/// Filled in OnCreate in the order Engine, Exhaust, Intake, and indexed by the
		/// LanraRioActivityTermometerType value.
		/// </summary>
		TermometerView[] termometers;
		ChartView chartView;
		TextView ecuPowerText;
		ImageView engineCheck;
		View logStartStop;
		ListView logsListView;
		ListView actionsListView;
		ListView chatMessagesListView;
		Spinner chatRecipientsSpinner;
		EditText chatMessageEditText;
		Button chatSendButton;
		/// <summary>
		/// Holds the adapter of the recipients spinner. It stays null until UpdateChatRecipients
		/// runs, and the send handler and SetChatRecipient read it.
		/// </summary>
		ChatRecipientsAdapter chatRecipientsAdapter;
		GoogleMap map;
		ProgressDialog progressDialog;
		Receiver receiver;

		/// <summary>
		/// Holds the bank of the last tap, -1 for the single bank. The bank command, value type and
		/// alarm dialogs send it along with the user's choice.
		/// </summary>
		int bankIndex;
		/// <summary>
		/// Holds the list position of the last log tapped. It goes into the delete, command, AFR
		/// chart and note screens.
		/// </summary>
		int logIndex;
		/// <summary>
		/// Holds the position, in the top-level list, of the last action tapped. It is sent with
		/// the chosen child, so the pair identifies the child action.
		/// </summary>
		int userActionIndex;
		/// <summary>
		/// Holds the title, which is the user name, of the last marker tapped. The map user info
		/// dialog uses it when its OK button opens a chat.
		/// </summary>
		string mapUsername;

		/// <summary>
		/// Each event starts with an empty handler, so it can be raised without a null check even
		/// when nothing is subscribed.
		/// </summary>
		public event Action Started = delegate {};
		public event Action Stopped = delegate {};
		public event Action EcuPowerClicked = delegate {};
		public event Action ProgramUpdateConfirmed = delegate {};
		public event Action ProgramUpdatedAcknowledged = delegate {};
		public event Action TermometersLinearLayoutClicked = delegate {};
		public event Action GaugesLinearLayoutClicked = delegate {};
		public event Action ConnectionStatusTextsLinearLayoutClicked = delegate {};
		public event Action<int> BankClicked = delegate {};
		public event Action<int, int> BankCommandSelected = delegate {};
		public event Action<int, int> BankValueTypeSelected = delegate {};
		public event Action<int, float> BankValueAlarmViewSaveButtonClicked = delegate {};
		public event Action<int> LogClicked = delegate {};
		public event Action<int, int> LogCommandSelected = delegate {};
		public event Action<int> DeleteLogConfirmed = delegate {};
		public event Action MapTabSelected = delegate {};
		public event Action RecordLogButtonClicked = delegate {};
		public event Action<int> UserActionClicked = delegate {};
		public event Action<int, int> UserActionChildSelected = delegate {};
		public event Action UserAccountNameClicked = delegate {};
		public event Action CloseButtonClicked = delegate {};
		public event Action CloseConfirmed = delegate {};
		public event Action<string, string> ChatSendButtonClicked = delegate {};
		public event Action<CyraNor.Message> ChatMessageClicked = delegate {};
		public event Action<string> MapUserClicked = delegate {};
		public event Action<string> MapUserChatClicked = delegate {};
		public event Action SignInViewFinishedOk = delegate {};
		public event Action BluetoothDisconnectionConfirmed = delegate {};

		/// <summary>
		/// Matches the eight bankLayout entries 0 to 7. The extra first entry in the arrays is the
		/// single bank, which is not counted.
		/// </summary>
		public int BanksCount { get { return 8; } }

		/// <summary>
		/// Returns the Controller created by the latest OnCreate, or null before any activity has
		/// been created.
		/// </summary>
		public static Controller GetController()
		{
			return controller;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Main);

			tabHost = FindViewById<TabHost>(Resource.Id.tabHost);
			// TabHost.Setup must run before AddTab when the TabHost is found by id rather than
			// hosted in a TabActivity.
			tabHost.Setup();
			// Adds the tabs in enum order, so a tab's position equals its LanraRioActivityTabType
			// value. ShowTab depends on this.
			foreach (LanraRioActivityTabType tabType in Enum.GetValues(typeof(LanraRioActivityTabType)))
			{
				// The enum name serves as both the tab's tag and its label. The TabChanged handler
				// compares against that tag.
				tabHost.AddTab(tabHost.NewTabSpec(tabType.ToString()).SetIndicator(tabType.ToString()).SetContent(tabContentIds[(int)tabType]));
			}
			// Only the Map tab raises an event when selected. A switch to any other tab goes
			// unreported.
			tabHost.TabChanged += (sender, e) => { if (e.TabId == LanraRioActivityTabType.Map.ToString()) MapTabSelected(); };

			gauges = new[] { FindViewById<GaugeView>(Resource.Id.gaugePressure), FindViewById<GaugeView>(Resource.Id.gaugeRpm),
				FindViewById<GaugeView>(Resource.Id.gaugeThrottle), FindViewById<GaugeView>(Resource.Id.gaugeAfr) };
			termometers = new[] { FindViewById<TermometerView>(Resource.Id.tempEngine), FindViewById<TermometerView>(Resource.Id.tempExhaust),
				FindViewById<TermometerView>(Resource.Id.tempIntake) };
			chartView = FindViewById<ChartView>(Resource.Id.chartView);
			ecuPowerText = FindViewById<TextView>(Resource.Id.ecuPowerText);
			engineCheck = FindViewById<ImageView>(Resource.Id.engineCheck);
			logStartStop = FindViewById(Resource.Id.logStartStop);
			logsListView = FindViewById<ListView>(Resource.Id.logsListView);
			actionsListView = FindViewById<ListView>(Resource.Id.actionsListView);
			chatMessagesListView = FindViewById<ListView>(Resource.Id.chat_messages_listview);
			chatRecipientsSpinner = FindViewById<Spinner>(Resource.Id.chat_recipients_spinner);
			chatMessageEditText = FindViewById<EditText>(Resource.Id.chat_message_edittext);
			chatSendButton = FindViewById<Button>(Resource.Id.chat_send_button);

			var mapView = FindViewById<MapView>(Resource.Id.mapWithOverlay);
			// A MapView must receive the activity's OnCreate bundle before its Map is used.
			mapView.OnCreate(bundle);
			map = mapView.Map;
			// Markers are titled with the user name in SetUserLocationOnMap, so the title
			// identifies the user. It is stored for ShowMapUserInfoDialog.
			map.MarkerClick += (sender, e) => { mapUsername = e.Marker.Title; MapUserClicked(mapUsername); };
			// A tap on a marker's info window goes straight to chat with that user, with no
			// dialog.
			map.InfoWindowClick += (sender, e) => MapUserChatClicked(e.Marker.Title);

			// The loop runs nine times, from the single bank at i = 0 to bank 7 at i = 8.
			for (int i = 0; i < bankLayoutIds.Length; i++)
			{
				// A copy taken per iteration. A lambda capturing the for-loop variable i itself
				// would see its final value, 9, in every handler. Here i = 0 becomes bank -1.
				int clickedBankIndex = i - 1;
				FindViewById(bankLayoutIds[i]).Click += (sender, e) => { bankIndex = clickedBankIndex; BankClicked(bankIndex); };
			}
			FindViewById(Resource.Id.termometers).Click += (sender, e) => TermometersLinearLayoutClicked();
			FindViewById(Resource.Id.gauges).Click += (sender, e) => GaugesLinearLayoutClicked();
			FindViewById(Resource.Id.ecuPowerAndVinAndEngineNumber).Click += (sender, e) => ConnectionStatusTextsLinearLayoutClicked();
			ecuPowerText.Click += (sender, e) => EcuPowerClicked();
			logStartStop.Click += (sender, e) => RecordLogButtonClicked();
			FindViewById(Resource.Id.account).Click += (sender, e) => UserAccountNameClicked();
			FindViewById(Resource.Id.close).Click += (sender, e) => CloseButtonClicked();
			logsListView.ItemClick += (sender, e) => { logIndex = e.Position; LogClicked(logIndex); };
			actionsListView.ItemClick += (sender, e) => { userActionIndex = e.Position; UserActionClicked(userActionIndex); };
			// The list's adapter is always a ChatMessagesAdapter, set by UpdateChatMessages. The
			// position is turned back into its Message.
			chatMessagesListView.ItemClick += (sender, e) => ChatMessageClicked(((ChatMessagesAdapter)chatMessagesListView.Adapter).GetMessage(e.Position));
			// With no recipient selected, the position is -1 and an empty user name is sent.
			// Otherwise the name comes from the adapter's recipient at that position.
			chatSendButton.Click += (sender, e) => ChatSendButtonClicked(
				chatRecipientsSpinner.SelectedItemPosition < 0 ? "" : chatRecipientsAdapter.GetRecipient(chatRecipientsSpinner.SelectedItemPosition).UserName,
				chatMessageEditText.Text);

			receiver = new Receiver(this);
			// Listens for Bluetooth link drops while the activity exists. The matching unregister
			// is in OnDestroy.
			RegisterReceiver(receiver, new IntentFilter(BluetoothDevice.ActionAclDisconnected));

			// Created only after every view field is found and every handler attached, so the
			// Controller receives a fully built activity.
			controller = new Controller(this);
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Raised after the base call, every time the activity becomes visible.
			Started();
		}

		protected override void OnStop()
		{
			base.OnStop();
			Stopped();
		}

		protected override void OnDestroy()
		{
			// Undoes the RegisterReceiver from OnCreate before the activity is torn down.
			UnregisterReceiver(receiver);
			base.OnDestroy();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// A canceled screen raises nothing.
			if (resultCode != Result.Ok)
				return;
			// The request code is the LanraRioActivityViewType value passed to
			// StartActivityForResult, which tells apart the screen that returned.
			if (requestCode == (int)LanraRioActivityViewType.SignInView)
				SignInViewFinishedOk();
			else if (requestCode == (int)LanraRioActivityViewType.ValueAlarmView)
				BankValueAlarmViewSaveButtonClicked(data.GetIntExtra(ValueAlarmActivity.BankIndexKey, 0), data.GetFloatExtra(ValueAlarmActivity.AlarmValueKey, 0));
		}

		/// <summary>
		/// A C# event can be raised only inside its own class, so this public method lets outside
		/// code raise BluetoothDisconnectionConfirmed.
		/// </summary>
		public void FireBluetoothDisconnectionConfirmed()
		{
			BluetoothDisconnectionConfirmed();
		}

		#region Dialogs and messages

		/// <summary>
		/// Builds the dialog on the UI thread. OK runs confirmed, and the optional cancel button
		/// only closes the dialog.
		/// </summary>
		void ShowDialog(DialogSettings dialogSettings, Action confirmed, bool withCancel)
		{
			RunOnUiThread(() => {
				var builder = new AlertDialog.Builder(this)
					.SetTitle(dialogSettings.Title)
					.SetMessage(dialogSettings.Message)
					.SetPositiveButton(dialogSettings.OkButtonText, (sender, e) => confirmed());
				if (withCancel)
					builder.SetNegativeButton(dialogSettings.CancelButtonText, (sender, e) => {});
				builder.Show();
			});
		}

		/// <summary>
		/// e.Which is the position of the tapped item in items, and it is passed on unchanged.
		/// </summary>
		void ShowItems(string title, string[] items, Action<int> selected)
		{
			RunOnUiThread(() => new AlertDialog.Builder(this).SetTitle(title).SetItems(items, (sender, e) => selected(e.Which)).Show());
		}

		public void ShowUpdateProgramConfirmDialog(DialogSettings dialogSetting)
		{
			ShowDialog(dialogSetting, () => ProgramUpdateConfirmed(), true);
		}

		public void ShowAcknowledgeProgramUpdatedDialog(DialogSettings dialogSetting)
		{
			ShowDialog(dialogSetting, () => ProgramUpdatedAcknowledged(), false);
		}

		public void ShowDeleteLogConfirmDialog(DialogSettings dialogSettings)
		{
			// The lambda reads logIndex when OK is pressed, not when the dialog is shown.
			ShowDialog(dialogSettings, () => DeleteLogConfirmed(logIndex), true);
		}

		public void ShowAcknowledgeDialog(DialogSettings dialogSetting)
		{
			ShowDialog(dialogSetting, () => {}, false);
		}

		public void ShowCloseConfirmDialog(DialogSettings dialogSetting)
		{
			ShowDialog(dialogSetting, () => CloseConfirmed(), true);
		}

		public void ShowDialogWithLocationSourceSettings(DialogSettings dialogSetting)
		{
			// OK opens the system location source settings screen instead of raising an event.
			ShowDialog(dialogSetting, () => StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings)), true);
		}

		public void ShowMapUserInfoDialog(DialogSettings dialogSettings)
		{
			// Uses the user of the last marker tapped, as read when OK is pressed.
			ShowDialog(dialogSettings, () => MapUserChatClicked(mapUsername), true);
		}

		public void ShowBankCommands(string commandsTitle, string[] commandsList)
		{
			// Pairs the chosen command's position with the bank tapped last.
			ShowItems(commandsTitle, commandsList, which => BankCommandSelected(bankIndex, which));
		}

		public void ShowBankValuesTypesSelection(string selectionTitle, string[] valuesTypesList)
		{
			ShowItems(selectionTitle, valuesTypesList, which => BankValueTypeSelected(bankIndex, which));
		}

		public void ShowLogCommands(string logsCommandsTitle, string[] logCommandsList)
		{
			ShowItems(logsCommandsTitle, logCommandsList, which => LogCommandSelected(logIndex, which));
		}

		public void ShowUserActionChildren(string userActionChildrenTitle, List<UserAction> userActionChildrenList)
		{
			// The items are in the same order as the list, so which is the child's position for
			// UserActionChildSelected.
			ShowItems(userActionChildrenTitle, userActionChildrenList.ConvertAll(GetUserActionText).ToArray(),
				which => UserActionChildSelected(userActionIndex, which));
		}

		public void ShowDTCCodesList(string dtcCodesTitle, List<DTCCode> dtcCodesList)
		{
			// The item handler does nothing, so the dialog only shows the codes.
			RunOnUiThread(() => new AlertDialog.Builder(this).SetTitle(dtcCodesTitle).SetAdapter(new DTCCodesListAdapter(this, dtcCodesList), (sender, e) => {}).Show());
		}

		public void ShowMessage(string message)
		{
			RunOnUiThread(() => Toast.MakeText(this, message, ToastLength.Long).Show());
		}

		public void ShowProgressDialog(string title, string message, bool indeterminate, int maxProgress)
		{
			RunOnUiThread(() => {
				// Each call creates a new dialog and replaces the field, so IncrementProgressBy
				// and DismissProgressDialog act on the newest one.
				progressDialog = new ProgressDialog(this);
				progressDialog.SetTitle(title);
				progressDialog.SetMessage(message);
				progressDialog.Indeterminate = indeterminate;
				// A determinate dialog is a horizontal bar that fills up to maxProgress. An
				// indeterminate one is a spinner that ignores Max.
				progressDialog.SetProgressStyle(indeterminate ? ProgressDialogStyle.Spinner : ProgressDialogStyle.Horizontal);
				progressDialog.Max = maxProgress;
				// Cannot be closed by the back button, only by DismissProgressDialog.
				progressDialog.SetCancelable(false);
				progressDialog.Show();
			});
		}

		public void IncrementProgressBy(int progress)
		{
			RunOnUiThread(() => progressDialog.IncrementProgressBy(progress));
		}

		public void DismissProgressDialog()
		{
			RunOnUiThread(() => {
				// Guards the case where no progress dialog has been shown yet.
				if (progressDialog != null)
					progressDialog.Dismiss();
			});
		}

		public void PlaySoundNotification()
		{
			// Plays the device's default notification sound.
			RingtoneManager.GetRingtone(this, RingtoneManager.GetDefaultUri(RingtoneType.Notification)).Play();
		}

		#endregion

		#region Other screens

		public void ShowSignInView()
		{
			StartActivityForResult(new Intent(this, typeof(SignInActivity)), (int)LanraRioActivityViewType.SignInView);
		}

		public void ShowValueAlarmView()
		{
			// Passes the bank, and ValueAlarmActivity returns it under the same key.
			// OnActivityResult then raises BankValueAlarmViewSaveButtonClicked with it and the
			// alarm value.
			StartActivityForResult(new Intent(this, typeof(ValueAlarmActivity)).PutExtra(ValueAlarmActivity.BankIndexKey, bankIndex),
				(int)LanraRioActivityViewType.ValueAlarmView);
		}

		public void ShowLambdaCalibrationView()
		{
			StartActivity(new Intent(this, typeof(LambdaCalibrationActivity)));
		}

		public void ShowJetNozzleTiltView()
		{
			StartActivity(new Intent(this, typeof(JetNozzleTiltActivity)));
		}

		public void ShowAfrChart()
		{
			// The log's list position is passed under LogsCollection.IndexKey.
			StartActivity(new Intent(this, typeof(AfrChartActivity)).PutExtra(LogsCollection.IndexKey, logIndex));
		}

		public void ShowAddLogNoteView()
		{
			StartActivity(new Intent(this, typeof(LogNotesActivity)).PutExtra(LogsCollection.IndexKey, logIndex));
		}

		public void ScanBluetoothDevices()
		{
			// Discovery runs asynchronously and returns at once.
			BluetoothAdapter.DefaultAdapter.StartDiscovery();
		}

		public void Kill()
		{
			Finish();
		}

		#endregion

		#region Views

		public void ShowTab(LanraRioActivityTabType tabType)
		{
			// Works because the tabs were added in enum order in OnCreate.
			RunOnUiThread(() => tabHost.CurrentTab = (int)tabType);
		}

		public void SetBankValue(int bankIndex, string valueFormatted)
		{
			// bankIndex ranges from -1 to 7 and is shifted by one into the id arrays.
			RunOnUiThread(() => FindViewById<TextView>(bankValueIds[bankIndex + 1]).Text = valueFormatted);
		}

		public void SetBankLabel(int bankIndex, string label)
		{
			RunOnUiThread(() => FindViewById<TextView>(bankLabelIds[bankIndex + 1]).Text = label);
		}

		public void SetOneAndOnlyBankVisibility(bool oneAndOnlyVisible)
		{
			RunOnUiThread(() => {
				// Shows either the single large value or the two rows of eight banks, never both.
				FindViewById(Resource.Id.oneValue).Visibility = oneAndOnlyVisible ? ViewStates.Visible : ViewStates.Gone;
				FindViewById(Resource.Id.values1).Visibility = oneAndOnlyVisible ? ViewStates.Gone : ViewStates.Visible;
				FindViewById(Resource.Id.values2).Visibility = oneAndOnlyVisible ? ViewStates.Gone : ViewStates.Visible;
			});
		}

		public void StartBankAnimation(int bankIndex)
		{
			// bankIndex + 1 for the same reason as the id arrays. The blink runs until
			// StopBankAnimation clears it.
			RunOnUiThread(() => FindViewById(bankLayoutIds[bankIndex + 1]).StartAnimation(AnimationUtils.LoadAnimation(this, Resource.Animation.valueblink)));
		}

		public void StopBankAnimation(int bankIndex)
		{
			RunOnUiThread(() => FindViewById(bankLayoutIds[bankIndex + 1]).ClearAnimation());
		}

		public void AddChartValue(float value, float minValue, float maxValue)
		{
			RunOnUiThread(() => chartView.AddValue(value, minValue, maxValue));
		}

		public void ResetChart()
		{
			RunOnUiThread(() => chartView.Reset());
		}

		public void SetTermometerValue(LanraRioActivityTermometerType termometerType, float value)
		{
			// The enum value is the position in the termometers array built in OnCreate.
			RunOnUiThread(() => termometers[(int)termometerType].ShowValue(value));
		}

		public void SetTermometerBackgroundBitmap(LanraRioActivityTermometerType termometerType, int resourceId)
		{
			RunOnUiThread(() => termometers[(int)termometerType].SetBackgroundBitmap(resourceId));
		}

		public void SetTermometerMinimumValue(LanraRioActivityTermometerType termometerType, float minimumValue)
		{
			RunOnUiThread(() => termometers[(int)termometerType].MinimumValue = minimumValue);
		}

		public void SetTermometerMaximumValue(LanraRioActivityTermometerType termometerType, float maximumValue)
		{
			RunOnUiThread(() => termometers[(int)termometerType].MaximumValue = maximumValue);
		}

		public void SetGaugeValue(LanraRioActivityGaugeType gaugeType, float value)
		{
			RunOnUiThread(() => gauges[(int)gaugeType].ShowValue(value));
		}

		public void SetGaugeMinimumValue(LanraRioActivityGaugeType gaugeType, float minimumValue)
		{
			RunOnUiThread(() => gauges[(int)gaugeType].MinimumValue = minimumValue);
		}

		public void SetGaugeMaximumValue(LanraRioActivityGaugeType gaugeType, float maximumValue)
		{
			RunOnUiThread(() => gauges[(int)gaugeType].MaximumValue = maximumValue);
		}

		public void SetGaugeBackgroundResource(LanraRioActivityGaugeType gaugeType, int resourceId)
		{
			RunOnUiThread(() => gauges[(int)gaugeType].SetBackgroundBitmap(resourceId));
		}

		public void SetGaugeValueScale(LanraRioActivityGaugeType gaugeType, int valueScale)
		{
			RunOnUiThread(() => gauges[(int)gaugeType].ValueScale = valueScale);
		}

		public void ShowLogsList(List<Log> logsList)
		{
			RunOnUiThread(() => logsListView.Adapter = new LogsListAdapter(this, logsList));
		}

		public void StartRecordLogButtonAnimation()
		{
			RunOnUiThread(() => logStartStop.StartAnimation(AnimationUtils.LoadAnimation(this, Resource.Animation.blink)));
		}

		public void StopRecordLogButtonAnimation()
		{
			RunOnUiThread(() => logStartStop.ClearAnimation());
		}

		public void SetEcuPowerLabelValueAndColor(string ecuPowerValueFormatted, CyraNor.ValueColor ecuPowerColor)
		{
			RunOnUiThread(() => {
				ecuPowerText.Text = ecuPowerValueFormatted;
				// ValueColor supplies the red, green and blue parts. For example, the ECU power
				// converter's red turns the label red.
				ecuPowerText.SetTextColor(Color.Rgb(ecuPowerColor.R, ecuPowerColor.G, ecuPowerColor.B));
			});
		}

		public void SetVINValue(string vinValueFormatted)
		{
			RunOnUiThread(() => FindViewById<TextView>(Resource.Id.vinText).Text = vinValueFormatted);
		}

		public void SetEngineNumberValue(string engineNumberValueFromatted)
		{
			RunOnUiThread(() => FindViewById<TextView>(Resource.Id.engineNumberText).Text = engineNumberValueFromatted);
		}

		public void SetEngineCheckImage(bool on)
		{
			RunOnUiThread(() => engineCheck.SetImageResource(on ? Resource.Drawable.check_on : Resource.Drawable.check_off));
		}

		public void ShowUserActions(List<UserAction> userActionsList)
		{
			// The rows are in list order, so a tap position in actionsListView is the index that
			// UserActionsCollection.RunAction(int) takes.
			RunOnUiThread(() => actionsListView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1,
				userActionsList.ConvertAll(GetUserActionText)));
		}

		/// <summary>
		/// The action's name, then its state or unit when it has one.
		/// </summary>
		string GetUserActionText(UserAction userAction)
		{
			// The name is looked up by resource key in the shared resources.
			var name = CyraNor.Properties.Resources.ResourceManager.GetString(userAction.NameResourceId);
			// With no subname the name stands alone. Otherwise the result is, for example, "Name:
			// Subname".
			return string.IsNullOrEmpty(userAction.Subname) ? name : name + ": " + userAction.Subname;
		}

		public void SetUserAccountName(string username)
		{
			RunOnUiThread(() => FindViewById<TextView>(Resource.Id.account).Text = username);
		}

		public void SetMapMyLocationButtonVisibility(bool visible)
		{
			// Turns the map's own my-location layer and button on or off.
			RunOnUiThread(() => map.MyLocationEnabled = visible);
		}

		public void ClearAllMapLocations()
		{
			// Removes every marker, so the users' locations can be redrawn from scratch.
			RunOnUiThread(() => map.Clear());
		}

		public void SetUserLocationOnMap(CyraNor.RemoteDevice remoteDevice)
		{
			// The marker title is the user name, which the marker and info window click handlers
			// read back.
			RunOnUiThread(() => map.AddMarker(new MarkerOptions()
				.SetPosition(new LatLng(remoteDevice.Location.Latitude, remoteDevice.Location.Longitude))
				.SetTitle(remoteDevice.UserName)));
		}

		public void NavigateToMapLocation(CyraNor.RemoteDevice remoteDevice)
		{
			RunOnUiThread(() => map.MoveCamera(CameraUpdateFactory.NewLatLng(
				new LatLng(remoteDevice.Location.Latitude, remoteDevice.Location.Longitude))));
		}

		public void UpdateChatMessages(List<CyraNor.Message> messagesList)
		{
			// Each call replaces the adapter with one over the given list, and ChatMessageClicked
			// reads messages from it by position.
			RunOnUiThread(() => chatMessagesListView.Adapter = new ChatMessagesAdapter(this, messagesList));
		}

		public void UpdateChatRecipients(List<CyraNor.Recipient> recipientsList)
		{
			// Stores the adapter as well, since the send handler and SetChatRecipient look
			// recipients up in it.
			RunOnUiThread(() => chatRecipientsSpinner.Adapter = chatRecipientsAdapter = new ChatRecipientsAdapter(this, recipientsList));
		}

		public void SetChatStatus(bool enabled)
		{
			RunOnUiThread(() => chatSendButton.Enabled = enabled);
		}

		public void ShowNewChatMessagesReceived(int messagesCount)
		{
			// For example, 3 new messages show the chat notification title followed by ": 3".
			ShowMessage(string.Format("{0}: {1}", CyraNor.Properties.Resources.ViewChatNotificationTitle, messagesCount));
		}

		public void ClearChatMessageContent()
		{
			RunOnUiThread(() => chatMessageEditText.Text = "");
		}

		public void SetChatRecipient(string recipientUsername)
		{
			// Needs UpdateChatRecipients to have run first, because chatRecipientsAdapter is null
			// before that.
			RunOnUiThread(() => chatRecipientsSpinner.SetSelection(chatRecipientsAdapter.GetRecipientPosition(recipientUsername)));
		}

		#endregion

		#region IGcmService

		public string GetRegistrationId()
		{
			// Each of these four members forwards to PushClient with this activity as the context.
			return PushClient.GetRegistrationId(this);
		}

		public bool IsRegistered()
		{
			return PushClient.IsRegistered(this);
		}

		public void Register()
		{
			// Registers with the push service under the sender ids of
			// PushHandlerBroadcastReceiver.
			PushClient.Register(this, PushHandlerBroadcastReceiver.SENDER_IDS);
		}

		public void Unregister()
		{
			PushClient.UnRegister(this);
		}

		#endregion

		/// <summary>
		/// Shows each log as its date, engine number and time length (logs_list_item).
		/// </summary>
		class LogsListAdapter : ArrayAdapter<Log>
		{
			List<Log> logsList;

			public LogsListAdapter(Context context, List<Log> logsList)
				: base(context, Resource.Layout.logs_list_item, logsList)
			{
				this.logsList = logsList;
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				// Inflates a new row on every call and fills it from the log at the same position.
				View view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.logs_list_item, parent, false);
				view.FindViewById<TextView>(Resource.Id.logDate).Text = logsList[position].CreationDateFormatted;
				view.FindViewById<TextView>(Resource.Id.logEngineNumber).Text = logsList[position].EngineNumber;
				view.FindViewById<TextView>(Resource.Id.logTimeLength).Text = logsList[position].TimeLengthFormatted;
				return view;
			}
		}
	}
}
