/*
 * Connects the main activity's view to the diagnostic model: it builds the model objects, wires
 * the references between them and routes events both ways. View events such as taps, menu choices
 * and dialog confirmations call into the board, logs, banks, user actions, chat and location
 * objects. Model events come back as view updates, short messages and dialogs. The constructor
 * must run its steps in order: view handlers, object creation, cross references, then model
 * handlers. StartModel and StopModel bracket the live session, and the public factory methods hand
 * the same model instances to child activities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Locations;
using LanraRio;
using CyraNor;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio
{
    /// <summary>
    /// LanraRio activity controller (MVC design pattern).
    /// </summary>
    public class Controller
    {
        /// <summary>
        /// The concrete activity is kept alongside the view interface because CreateModelObjects
        /// needs its Android services (assets, shared preferences, files directory and system
        /// services), and it is also passed to PushManager as GcmService.
        /// </summary>
        private LanraRioActivity lanraRioActivity;
        /// <summary>
        /// This is the same object as lanraRioActivity, seen through ILanraRioActivity. Every event
        /// subscription and UI update in this class goes through this reference.
        /// </summary>
        private ILanraRioActivity view;
        private AndroidDataRepository dataRepository;
        private Configuration configuration;
        private IBoardBluetoothConnector boardConnector;
        /// <summary>
        /// Board is the centre of the model for this screen: connection, logging, DTC and
        /// program-update commands go through it, and many handlers read its state (IsConnected,
        /// DealerMode, Vin) when its events fire.
        /// </summary>
        private Board board;
        /// <summary>
        /// During wiring this same collection is also assigned as engineStatusInquirer.Values, so
        /// bank code can reach it through either field.
        /// </summary>
        private EngineValuesCollection engineValues;
        private EngineStatusInquirer engineStatusInquirer;
        private ServerConnector serverConnector;
        /// <summary>
        /// Bank indexes used in this class are positions in banks.Banks. The loops below walk
        /// view.BanksCount slots, so the collection must hold at least that many banks.
        /// </summary>
        private ValuesBanksCollection banks;
        private LogsCollection logs;
        private IInternetConnection internetConnection;
        private Server server;
        private UserManager userManager;
        private UserActionsCollection userActions;
        private OnlineLocationInquirer onlineLocationInquirer;
        private RemoteDevicesManager remoteDevicesManager;
        private OnlineLogManager onlineLogManager;
        private ClientMessagesManager messagesManager;
        private PushManager pushManager;

        /// <summary>
        /// Creator.
        /// </summary>
        /// <param name="lanraRioActivity">The lanberex diag activity.</param>
        public Controller(LanraRioActivity lanraRioActivity)
        {
            this.lanraRioActivity = lanraRioActivity;
            // Both fields refer to one object: lanraRioActivity is used for Android APIs, and view
            // is used for UI calls and events.
            view = lanraRioActivity;

            // The four steps depend on their order. View handlers read model fields only when
            // invoked, PassModelObjectsReferences needs every object to exist, and model events
            // can only be subscribed once their sources are created. The view therefore must not
            // raise events before the constructor returns.
            SetViewEventHandlers();
            CreateModelObjects();
            PassModelObjectsReferences();
            SetModelEventHandlers();
        }

        /// <summary>
        /// Defines what to do when view events occur.
        /// </summary>
        private void SetViewEventHandlers()
        {
            // Started fills the view from model state and connects the board. Stopped disconnects
            // the board and stops location updates.
            view.Started += HandleViewStarted;
            view.Stopped += HandleViewStopped;

            // Confirming an update starts the board transfer. Acknowledging the finished update
            // closes the activity through ViewKill.
            view.ProgramUpdateConfirmed += HandleProgramUpdateConfirmed;
            view.ProgramUpdatedAcknowledged += HandleProgramUpdatedAcknowledged;

            view.RecordLogButtonClicked += HandleRecordLogButtonClicked;
            view.TermometersLinearLayoutClicked += HandleTermometersLinearLayoutClicked;
            view.GaugesLinearLayoutClicked += HandleGaugesLinearLayoutClicked;
            // The bank events form a chain. BankClicked shows either the command menu or the value
            // list, BankCommandSelected acts on the chosen command index, and
            // BankValueTypeSelected maps a list index back to a value type.
            view.BankClicked += HandleBankClicked;
            view.BankCommandSelected += HandleBankCommandSelected;
            view.BankValueTypeSelected += HandleBankValueTypeSelected;
            view.BankValueAlarmViewSaveButtonClicked += HandleBankValueAlarmViewSaveButtonClicked;
            // The log events pair the same way. LogClicked builds the command list for one log,
            // and LogCommandSelected decodes the chosen index using the same branch tests.
            view.LogClicked += HandleLogClicked;
            view.LogCommandSelected += HandleLogCommandSelected;
            view.DeleteLogConfirmed += HandleDeleteLogConfirmed;
            view.UserActionClicked += HandleUserActionClicked;
            view.UserActionChildSelected += HandleUserActionChildSelected;
            view.UserAccountNameClicked += HandleUserAccountNameClicked;

            // Two of these events start the model and one stops it: EcuPowerClicked and
            // TermometersLinearLayoutClicked start it, and GaugesLinearLayoutClicked stops it.
            view.EcuPowerClicked += HandleEcuPowerClicked;
            view.CloseButtonClicked += HandleCloseButtonClicked;
            view.CloseConfirmed += HandleCloseConfirmed;

            view.ChatMessageClicked += HandleChatMessageClicked;
            view.ChatSendButtonClicked += HandleChatSendButtonClicked;

            view.MapUserClicked += HandleMapUserClicked;
            view.MapUserChatClicked += HandleMapUserChatClicked;
            view.SignInViewFinishedOk += HandleSignInViewFinishedOk;

            view.MapTabSelected += HandleMapTabSelected;

            view.BluetoothDisconnectionConfirmed += HandleBluetoothDisconnectionConfirmed;
        }

        /// <summary>
        /// Selecting the map tab requests an automatic start from the location inquirer. The same
        /// call is made after sign-in and in StartModel.
        /// </summary>
        void HandleMapTabSelected()
        {
            onlineLocationInquirer.AutomaticStart();
        }

        /// <summary>
        /// This only dismisses the progress dialog; the board connection state is left as it is.
        /// </summary>
        void HandleBluetoothDisconnectionConfirmed()
        {
            view.DismissProgressDialog();
        }

        void HandleSignInViewFinishedOk()
        {
            onlineLocationInquirer.AutomaticStart();
        }

        /// <summary>
        /// Opens the chat tab and then sets the user chosen on the map as the recipient.
        /// </summary>
        void HandleMapUserChatClicked(string username)
        {
            view.ShowTab(LanraRioActivityTabType.Chat);
            view.SetChatRecipient(username);
        }

        /// <summary>
        /// Looks up the tapped map user by name. A name the manager does not know shows no dialog.
        /// </summary>
        void HandleMapUserClicked(string username)
        {
            var remoteDevice = remoteDevicesManager.GetDevice(username);
            if (remoteDevice != null)
            {
                // The format arguments are, in order: a newline, the user name with the online
                // marker appended when Online is true, latitude, longitude, and the last update
                // time converted to local time. The pattern yyyy-MM-dd HH:mm uses a 24-hour clock,
                // so a quarter past two in the afternoon prints as 14:15.
                string message = string.Format(Resources.ViewMapUserInfoMessage, Environment.NewLine,
                    remoteDevice.UserName + (remoteDevice.Online ? " " + Resources.ViewChatRecipientOnlineMarker : ""),
                                               remoteDevice.Location.Latitude.ToString(),
                                               remoteDevice.Location.Longitude.ToString(),
                                               remoteDevice.Location.LastUpdateDateUTC.GetLocalDateTime().ToString("yyyy-MM-dd HH:mm")
                    );
                var dialogSettings = new DialogSettings
                {
                    Title = Resources.ViewMapUserInfoTitle,
                    Message = message,
                    OkButtonText = Resources.ViewMapUserInfoChatButton
                };

                view.ShowMapUserInfoDialog(dialogSettings);
            }
        }

        /// <summary>
        /// A message is built only when a recipient is set and the content is not the empty string.
        /// Otherwise the click does nothing and the typed text stays in the input box.
        /// </summary>
        void HandleChatSendButtonClicked(string recipientUsername, string content)
        {
            if (!string.IsNullOrEmpty(recipientUsername) && content != "")
            {
                // The sender is the signed-in user's name, so this requires userManager.User to be
                // set.
                var message = new Message
                {
                    From = userManager.User.UserName,
                    To = recipientUsername,
                    Content = content
                };

                // After the message is handed to the manager, the input box is cleared so the next
                // message starts empty.
                messagesManager.AddMessage(message);

                view.ClearChatMessageContent();
            }
        }

        /// <summary>
        /// Clicking a message makes its sender the chat recipient. If that sender's location can be
        /// displayed, the screen also jumps to them on the map.
        /// </summary>
        void HandleChatMessageClicked(Message message)
        {
            string username = message.From;

            // Messages the user sent are ignored. The comparison ignores case under the current
            // culture, so user1 and USER1 count as the same sender.
            if (username.Equals(userManager.User.UserName, StringComparison.CurrentCultureIgnoreCase))
                return;

            view.SetChatRecipient(username);

            var remoteDevice = remoteDevicesManager.GetDevice(username);
            // A sender who is unknown, or whose location is not available for display, leaves the
            // screen on the chat tab with only the recipient changed.
            if (remoteDevice != null && remoteDevice.Location.AvailableForDisplay)
            {
                view.ShowTab(LanraRioActivityTabType.Map);
                view.NavigateToMapLocation(remoteDevice);
            }
        }

        /// <summary>
        /// The index arrives with the delete confirmation and is passed to the collection
        /// unchanged.
        /// </summary>
        private void HandleDeleteLogConfirmed(int selectedLogIndex)
        {
            logs.DeleteLog(selectedLogIndex);
        }

        private void HandleCloseConfirmed()
        {
            ViewKill();
        }

        /// <summary>
        /// Disconnects the board and stops location updates before the view is killed, so the board
        /// link is closed before the activity ends.
        /// </summary>
        private void ViewKill()
        {
            StopModel();
            view.Kill();
        }

        /// <summary>
        /// The close button only asks for confirmation; HandleCloseConfirmed performs the shutdown.
        /// </summary>
        private void HandleCloseButtonClicked()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewCloseTitle,
                Message = Resources.ViewCloseMessage
            };

            view.ShowCloseConfirmDialog(dialogSettings);
        }

        /// <summary>
        /// While disconnected, the ECU power label shows the tap-to-connect text set by
        /// ViewSetDisconnectedEcuPower. Tapping it runs the whole StartModel sequence again, not
        /// only the board connection.
        /// </summary>
        private void HandleEcuPowerClicked()
        {
            StartModel();
        }

        /// <summary>
        /// Runs after the program-updated dialog is acknowledged and shuts the activity down the
        /// same way as a confirmed close.
        /// </summary>
        private void HandleProgramUpdatedAcknowledged()
        {
            ViewKill();
        }

        private void HandleUserAccountNameClicked()
        {
            // Tapping the account name always opens the sign-in view, whether or not a user is
            // already signed in.
            view.ShowSignInView();
        }

        /// <summary>
        /// Resolves a child entry of a grouped user action by the parent's index and the child's
        /// index.
        /// </summary>
        private void HandleUserActionChildSelected(int parentUserActionIndex, int childUserActionIndex)
        {
            userActions.RunAction(parentUserActionIndex, childUserActionIndex);
        }

        private void HandleUserActionClicked(int selectedUserActionIndex)
        {
            userActions.RunAction(selectedUserActionIndex);
        }

        /// <summary>
        /// The index is cast to whichever command enum HandleLogClicked used to build the list.
        /// Both methods must therefore pick the enum with the same tests: Location, then
        /// IsEngineValuesLog, then UploadedToServer. For example, an uploaded engine log on the
        /// mobile device shows SaveAsCsvFile, ShowAfrChart and Delete, and index n is read as
        /// MobileEngineUploadedLogCommandType n.
        /// </summary>
        private void HandleLogCommandSelected(int selectedLogIndex, int logCommandIndex)
        {
            var log = logs.GetLog(selectedLogIndex);
            switch (log.Location)
            {
                case LogLocation.OnBoard:
                    // An index that matches none of the named members falls through every case and
                    // does nothing.
                    switch ((BoardLogCommandType)logCommandIndex)
                    {
                        case BoardLogCommandType.GetFromBoard:
                            logs.GetLogFromBoard(log);
                            break;
                        case BoardLogCommandType.Delete:
                            ViewConfirmDeleteLog();
                            break;
                    }
                    break;

                // Mobile logs are split by kind and by upload state. After upload, the notes and
                // upload commands are no longer offered. CAN logs never get the CSV or AFR chart
                // commands.
                case LogLocation.OnMobile:
                    if (log.IsEngineValuesLog)
                    {
                        if (!log.UploadedToServer)
                        {
                            switch ((MobileEngineLogCommandType)logCommandIndex)
                            {
                                case MobileEngineLogCommandType.AddNotesBeforeUpload:
                                    view.ShowAddLogNoteView();
                                    break;
                                case MobileEngineLogCommandType.UploadToServer:
                                    logs.UploadLogToServer(log);
                                    break;
                                case MobileEngineLogCommandType.SaveAsCsvFile:
                                    logs.SaveAsCsvFile(log);
                                    break;
                                case MobileEngineLogCommandType.ShowAfrChart:
                                    // No log index is passed here. CreateAfrChartController
                                    // receives the log index separately when the chart controller
                                    // is built.
                                    ViewShowAfrChart();
                                    break;
                                case MobileEngineLogCommandType.Delete:
                                    // Delete only opens a confirmation dialog. The log is removed
                                    // in HandleDeleteLogConfirmed with the index that event
                                    // carries.
                                    ViewConfirmDeleteLog();
                                    break;
                            }
                        }
                        else
                        {
                            switch ((MobileEngineUploadedLogCommandType)logCommandIndex)
                            {
                                case MobileEngineUploadedLogCommandType.SaveAsCsvFile:
                                    logs.SaveAsCsvFile(log);
                                    break;
                                case MobileEngineUploadedLogCommandType.ShowAfrChart:
                                    ViewShowAfrChart();
                                    break;
                                case MobileEngineUploadedLogCommandType.Delete:
                                    ViewConfirmDeleteLog();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        if (!log.UploadedToServer)
                        {
                            switch ((MobileCANLogCommandType)logCommandIndex)
                            {
                                case MobileCANLogCommandType.AddNotesBeforeUpload:
                                    view.ShowAddLogNoteView();
                                    break;
                                case MobileCANLogCommandType.UploadToServer:
                                    logs.UploadLogToServer(log);
                                    break;
                                case MobileCANLogCommandType.Delete:
                                    ViewConfirmDeleteLog();
                                    break;
                            }
                        }
                        else
                        {
                            // An uploaded CAN log has a single command, Delete.
                            switch ((MobileCANUploadedLogCommandType)logCommandIndex)
                            {
                                case MobileCANUploadedLogCommandType.Delete:
                                    ViewConfirmDeleteLog();
                                    break;
                            }
                        }
                    }
                    break;
            }
        }

        private void ViewShowAfrChart()
        {
            view.ShowAfrChart();
        }

        /// <summary>
        /// Every Delete branch shares this method, so board logs and mobile logs show the same
        /// confirmation title and text.
        /// </summary>
        private void ViewConfirmDeleteLog()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewLogCommandDeleteConfirmTitle,
                Message = Resources.ViewLogCommandDeleteConfirmMessage
            };

            view.ShowDeleteLogConfirmDialog(dialogSettings);
        }

        /// <summary>
        /// Builds the localized command list for one log. Each array is sized from its enum's
        /// member count, and each label is stored at its member's int value, so the label's
        /// position equals the value HandleLogCommandSelected casts back. This assumes the enum
        /// members are numbered from 0 without gaps.
        /// </summary>
        private void HandleLogClicked(int selectedLogIndex)
        {
            var log = logs.GetLog(selectedLogIndex);

            string[] logCommandsArray;
            switch (log.Location)
            {
                case LogLocation.OnBoard:
                    logCommandsArray = new string[Enum.GetNames(typeof(BoardLogCommandType)).Length];
                    logCommandsArray[(int)BoardLogCommandType.GetFromBoard] = Resources.ViewLogCommandGetFromBoard;
                    logCommandsArray[(int)BoardLogCommandType.Delete] = Resources.ViewLogCommandDelete;
                    break;

                case LogLocation.OnMobile:
                    if (log.IsEngineValuesLog)
                    {
                        if (!log.UploadedToServer)
                        {
                            logCommandsArray = new string[Enum.GetNames(typeof(MobileEngineLogCommandType)).Length];
                            logCommandsArray[(int)MobileEngineLogCommandType.AddNotesBeforeUpload] = Resources.ViewLogCommandAddNotesBeforeUpload;
                            logCommandsArray[(int)MobileEngineLogCommandType.UploadToServer] = Resources.ViewLogCommandUploadToServer;
                            logCommandsArray[(int)MobileEngineLogCommandType.SaveAsCsvFile] = Resources.ViewLogCommandSaveAsCsvFile;
                            logCommandsArray[(int)MobileEngineLogCommandType.ShowAfrChart] = Resources.ViewLogCommandShowAfrChart;
                            logCommandsArray[(int)MobileEngineLogCommandType.Delete] = Resources.ViewLogCommandDelete;
                        }
                        else
                        {
                            logCommandsArray = new string[Enum.GetNames(typeof(MobileEngineUploadedLogCommandType)).Length];
                            logCommandsArray[(int)MobileEngineUploadedLogCommandType.SaveAsCsvFile] = Resources.ViewLogCommandSaveAsCsvFile;
                            logCommandsArray[(int)MobileEngineUploadedLogCommandType.ShowAfrChart] = Resources.ViewLogCommandShowAfrChart;
                            logCommandsArray[(int)MobileEngineUploadedLogCommandType.Delete] = Resources.ViewLogCommandDelete;
                        }
                    }
                    else
                    {
                        if (!log.UploadedToServer)
                        {
                            logCommandsArray = new string[Enum.GetNames(typeof(MobileCANLogCommandType)).Length];
                            logCommandsArray[(int)MobileCANLogCommandType.AddNotesBeforeUpload] = Resources.ViewLogCommandAddNotesBeforeUpload;
                            logCommandsArray[(int)MobileCANLogCommandType.UploadToServer] = Resources.ViewLogCommandUploadToServer;
                            logCommandsArray[(int)MobileCANLogCommandType.Delete] = Resources.ViewLogCommandDelete;
                        }
                        else
                        {
                            logCommandsArray = new string[Enum.GetNames(typeof(MobileCANUploadedLogCommandType)).Length];
                            logCommandsArray[(int)MobileCANUploadedLogCommandType.Delete] = Resources.ViewLogCommandDelete;
                        }
                    }
                    break;

                // Only OnBoard and OnMobile are handled. Any other location throws before the view
                // is called.
                default:
                    throw new Exception("Unhandled LogLocation");
            }

            view.ShowLogCommands(Resources.ViewLogCommandsTitle, logCommandsArray);
        }

        /// <summary>
        /// The alarm is saved against the value type the bank currently shows, not against the bank
        /// slot. HandleEngineValuesAlarmActiveChanged later animates every bank that shows that
        /// type.
        /// </summary>
        private void HandleBankValueAlarmViewSaveButtonClicked(int bankIndex, float alarmValue)
        {
            engineStatusInquirer.Values.SaveValueAlarm(banks.GetValueType(bankIndex), alarmValue);
        }

        /// <summary>
        /// Index 0 is the blank entry that ViewShowBankValuesTypesSelection puts first, and
        /// choosing it clears the bank. Any other index is shifted down by one into the list
        /// ordered by label. For example, index 3 selects GetValuesOrderedByLabel()[2], the third
        /// value in label order.
        /// </summary>
        private void HandleBankValueTypeSelected(int bankIndex, int valuesTypesListIndex)
        {
            if (valuesTypesListIndex == 0)
                banks.SetEmpty(bankIndex);
            else
                banks.SetValueType(bankIndex, engineStatusInquirer.Values.GetValuesOrderedByLabel()[
                    valuesTypesListIndex - 1].Type);
        }

        /// <summary>
        /// The command index is cast straight to BankCommandType. This works because
        /// HandleBankClicked stored each label at its enum position.
        /// </summary>
        private void HandleBankCommandSelected(int bankIndex, int commandIndex)
        {
            switch ((BankCommandType)commandIndex)
            {
                case BankCommandType.SetAlarm:
                    view.ShowValueAlarmView();
                    break;

                case BankCommandType.ChangeValueType:
                    ViewShowBankValuesTypesSelection();
                    break;

                // Toggles whether this bank is the single enlarged display. The layout is redrawn
                // when banks raises Changed.
                case BankCommandType.ChangeOneAndOnlyDisplay:
                    banks.ChangeOneAndOnlySelection(bankIndex);
                    break;

                case BankCommandType.ChangePIDAvailability:
                    // Reads the PID index of the bank's value type from engineValues.StatusValues
                    // and asks the board to toggle that PID.
                    board.ChangePIDAvailability(engineValues.StatusValues[banks.GetValueType(bankIndex)].PidIndex);
                    break;
            }
        }

        /// <summary>
        /// Entry 0 is an empty string that stands for an empty bank, followed by every value's
        /// label (with PID availability) in label order. HandleBankValueTypeSelected relies on this
        /// offset of one.
        /// </summary>
        private void ViewShowBankValuesTypesSelection()
        {
            var list = new List<string> { "" };
            list.InsertRange(1, engineStatusInquirer.Values.GetValuesOrderedByLabel().ConvertAll(v => v.LabelWithPIDAvailability));

            view.ShowBankValuesTypesSelection(Resources.ViewBankValuesTypesSelectionTitle, list.ToArray());
        }

        /// <summary>
        /// An empty bank goes straight to the value list. A filled bank gets a command menu built
        /// for its current value.
        /// </summary>
        private void HandleBankClicked(int bankIndex)
        {
            if (banks.IsEmpty(bankIndex))
            {
                ViewShowBankValuesTypesSelection();
                return;
            }

            var value = engineStatusInquirer.Values[banks.GetValueType(bankIndex)];
            // The PID on/off command is offered only for values that can be turned off, and only
            // while the board is connected.
            var turnedOffBankAvailable = value.CanBeTurnedOff && board.IsConnected;

            // Hiding ChangePIDAvailability works by dropping the last array slot. That keeps the
            // other labels in range only if this command has the highest enum index. With four
            // commands, the array has 4 entries, or 3 when the PID command is hidden.
            var commandsLenght = Enum.GetNames(typeof(BankCommandType)).Length;
            if (!turnedOffBankAvailable) commandsLenght--;

            var strBankCommands = new string[commandsLenght];

            strBankCommands[(int)BankCommandType.SetAlarm] = Resources.ViewBankCommandSetAlarm;
            strBankCommands[(int)BankCommandType.ChangeValueType] = Resources.ViewBankCommandChangeValueType;
            // The label offers the opposite of the current state: the bank already shown alone
            // gets "show other values", and any other bank gets "show as one and only".
            strBankCommands[(int)BankCommandType.ChangeOneAndOnlyDisplay] =
                bankIndex == banks.OneAndOnlyBankIndex
                    ? Resources.ViewBankCommandShowOtherValues
                    : Resources.ViewBankCommandShowAsOneAndOnly;

            if (turnedOffBankAvailable)
            {
                // This label is also inverted: a value that is turned on offers the turn-off
                // command, and a value that is off offers the turn-on command.
                strBankCommands[(int)BankCommandType.ChangePIDAvailability] =
                    value.TurnedOn ? Resources.ViewBankCommandChangePIDAvailabilityOff : Resources.ViewBankCommandChangePIDAvailabilityOn;
            }

            view.ShowBankCommands(Resources.ViewBankCommandsTitle, strBankCommands);
        }

        /// <summary>
        /// Tapping the gauges area disconnects the board and stops location updates, while tapping
        /// the thermometers area runs StartModel. The two areas therefore act as off and on
        /// switches for the session.
        /// </summary>
        private void HandleGaugesLinearLayoutClicked()
        {
            StopModel();
        }

        private void HandleTermometersLinearLayoutClicked()
        {
            StartModel();
        }

        /// <summary>
        /// Leaving the activity stops the model, and the next Started event starts it again.
        /// </summary>
        private void HandleViewStopped()
        {
            StopModel();
        }

        /// <summary>
        /// The start order is: load stored chat messages, request automatic online location,
        /// register for push, and connect the board last. This runs on view start, on the ECU power
        /// tap and on the thermometers tap, so each step can run more than once in a session.
        /// </summary>
        private void StartModel()
        {
            messagesManager.ReadDataFromDatabase();
            onlineLocationInquirer.AutomaticStart();
            pushManager.Register();
            board.Connect();
        }

        /// <summary>
        /// Only the board and the location inquirer are stopped. Chat data and push registration
        /// are left as they are.
        /// </summary>
        private void StopModel()
        {
            board.Disconnect();
            onlineLocationInquirer.Stop();
        }

        /// <summary>
        /// Fills every view element from the current model and configuration before StartModel. As
        /// a result, units, bank labels, the disconnected ECU label, logs and user actions are
        /// visible before any board data arrives.
        /// </summary>
        private void HandleViewStarted()
        {
            ViewSetUserAccountName();
            ViewSetTermometersBoundariesAndBackgrounds();
            ViewSetGaugesBoundariesBackgroundsAndScales();
            ViewSetBanksLabels();
            ViewSetBanksVisibility();
            ViewSetDisconnectedEcuPower();
            ViewShowLogs();
            ViewShowUserActions();

            ViewSetChatStatus();

            StartModel();
        }

        private void ViewUpdateChatMessages()
        {
            // Replaces the whole chat list on the view with the manager's current messages.
            view.UpdateChatMessages(messagesManager.GetMessages());
        }

        private void ViewUpdateChatRecipients()
        {
            // Recipients are fetched for the signed-in user's name, so this requires
            // userManager.User to be set.
            view.UpdateChatRecipients(messagesManager.GetRecipients(userManager.User.UserName));
        }
        

        /// <summary>
        /// Shows the user name when a user is available, and the sign-in prompt otherwise.
        /// HandleUserChanged calls this again whenever the user changes.
        /// </summary>
        private void ViewSetUserAccountName()
        {
            if (userManager.UserAvailable)
                view.SetUserAccountName(userManager.User.UserName);
            else
                view.SetUserAccountName(Resources.ViewUserAccountSignIn);
        }

        private void HandleRecordLogButtonClicked()
        {
            // One button both starts and stops engine logging. LoggingEngineStarted and
            // LoggingEngineStopped drive the button animation.
            board.StartStopEngineLogging();
        }

        private void HandleProgramUpdateConfirmed()
        {
            // Starts the program transfer to the board. The result comes back as ProgramUpdated or
            // ProgramUpdateFailed, handled by the dialogs further down.
            board.TransferProgramUpdate();
        }

        /// <summary>
        /// Creates the model objects.
        /// </summary>
        private void CreateModelObjects()
        {
            // Storage comes from the activity: its asset manager, a private shared-preferences
            // file named LanraRio, and the absolute path of its files directory.
            dataRepository = new AndroidDataRepository
                {
                    AssetManager = lanraRioActivity.Assets,
                    SharedPreferences = lanraRioActivity.GetSharedPreferences("LanraRio", Android.Content.FileCreationMode.Private),
                    RootFolderPath = lanraRioActivity.FilesDir.AbsolutePath,
                };

            configuration = new Configuration();

            // The board is looked up by the Bluetooth device name LanraRio on the default adapter.
            // On Android, BluetoothAdapter.DefaultAdapter is null on a device without Bluetooth.
            boardConnector = new BoardBluetoothConnector
            {
                DeviceName = "LanraRio",
                DefaultTimeout = 3000, // ms
                BluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter,
            };

            board = new Board();
            engineValues = new EngineValuesCollection();
            // Its Updated event is handled by HandleEngineStatusInquirerUpdated, which redraws
            // thermometers, gauges, banks, ECU power and the check-engine image.
            engineStatusInquirer = new EngineStatusInquirer
            {
                Interval = 400, // in milliseconds
            };

            serverConnector = new ServerConnector();

            banks = new ValuesBanksCollection();
            logs = new LogsCollection();

            // Network state comes from the Android ConnectivityManager system service, which
            // GetSystemService returns as a plain object and so must be cast.
            internetConnection = new AndroidInternetConnection
            {
                ConnectivityManager = (global::Android.Net.ConnectivityManager)lanraRioActivity.GetSystemService(global::Android.Content.Context.ConnectivityService)
            };

            server = new Server();
            userManager = new UserManager();
            userActions = new UserActionsCollection();
            // Of the objects built here, only the location inquirer takes its Android service
            // through the constructor; the others receive their dependencies through properties.
            onlineLocationInquirer = new OnlineLocationInquirer((LocationManager)lanraRioActivity.GetSystemService(global::Android.Content.Context.LocationService));

            remoteDevicesManager = new RemoteDevicesManager();
            onlineLogManager = new OnlineLogManager();

            messagesManager = new ClientMessagesManager();

            // The activity itself is passed as GcmService, so it must be assignable to the type
            // PushManager expects.
            pushManager = new PushManager
            {
                GcmService = lanraRioActivity
            };
        }

        /// <summary>
        /// Passes objects' references with inter-objects relationships.
        /// </summary>
        private void PassModelObjectsReferences()
        {
            // Each object receives the shared instances it calls into. For example, board,
            // configuration and userManager are each handed to several consumers, so a state
            // change on one of them is seen by all of those consumers.
            configuration.DataRepository = dataRepository;
            configuration.PushManager = pushManager;

            // DataRepository is set on the BoardProgram type itself, so the static BoardProgram
            // members read elsewhere, such as Number in HandleBoardProgramRequiresUpdate, have it
            // available.
            BoardProgram.DataRepository = dataRepository;

            board.Connector = boardConnector;
            board.UserManager = userManager;
            board.RemoteDevicesManager = remoteDevicesManager;

            engineValues.DataRepository = dataRepository;
            engineValues.Configuration = configuration;
            engineValues.Board = board;

            engineStatusInquirer.Board = board;
            // The inquirer's Values is set to the engineValues collection created above, which is
            // why bank code uses both fields for the same lookups.
            engineStatusInquirer.Values = engineValues;
            engineStatusInquirer.Configuration = configuration;

            // ServerConnector receives the widest set of references: board, engine status, server,
            // user, location, online log, remote devices and chat.
            serverConnector.Board = board;
            serverConnector.EngineStatusInquirer = engineStatusInquirer;
            serverConnector.Server = server;
            serverConnector.UserManager = userManager;
            serverConnector.OnlineLocationInquirer = onlineLocationInquirer;
            serverConnector.OnlineLogManager = onlineLogManager;
            serverConnector.RemoteDevicesManager = remoteDevicesManager;
            serverConnector.MessagesManager = messagesManager;

            banks.DataRepository = dataRepository;

            logs.DataRepository = dataRepository;
            logs.Board = board;
            logs.UserManager = userManager;
            logs.Server = server;
            logs.Configuration = configuration;

            server.InternetConnection = internetConnection;

            userManager.DataRepository = dataRepository;
            userManager.Server = server;
            userManager.Configuration = configuration;

            userActions.UserManager = userManager;
            userActions.Board = board;
            userActions.Configuration = configuration;
            userActions.OnlineLocationInquirer = onlineLocationInquirer;
            userActions.OnlineLogManager = onlineLogManager;

            // The location inquirer and the online log manager both reach the server through this
            // shared ServerConnector. Its Failed event shows a single generic error message.
            onlineLocationInquirer.ServerConnector = serverConnector;
            onlineLocationInquirer.UserManager = userManager;
            onlineLocationInquirer.Configuration = configuration;
            onlineLocationInquirer.InternetConnection = internetConnection;

            onlineLogManager.ServerConnector = serverConnector;
            onlineLogManager.EngineStatusInquirer = engineStatusInquirer;
            onlineLogManager.Board = board;
            onlineLogManager.UserManager = userManager;

            // Chat messages are kept in the repository's Files store, which ReadDataFromDatabase
            // in StartModel loads.
            messagesManager.Database = dataRepository.Files;
            messagesManager.RemoteDevicesManager = remoteDevicesManager;
            messagesManager.UserManager = userManager;

            pushManager.Configuration = configuration;
        }

        /// <summary>
        /// Sets the model events handlers.
        /// </summary>
        private void SetModelEventHandlers()
        {
            // Configuration.Changed redraws every display that depends on units. Each specific
            // change event shows a dialog naming the new setting.
            configuration.Changed += HandleConfigurationChanged;
            configuration.AfrUnitChanged += HandleConfigurationAfrUnitChanged;
            configuration.PressureUnitChanged += HandleConfigurationPressureUnitChanged;
            configuration.TemperatureUnitChanged += HandleConfigurationTemperatureUnitChanged;
            configuration.DecimalSeparatorChanged += HandleConfigurationDecimalSeparatorChanged;
            configuration.LambdaCalibrationChanged += HandleConfigurationLambdaCalibrationChanged;
            configuration.AutoStartOnlineLocationChanged += HandleAutoStartOnlineLocationChanged;
            configuration.ChatNotificationsChanged += HandleChatNotificationsChanged;

            // Connector events only produce messages, except that ScanForDevice also asks the view
            // to start a Bluetooth scan.
            boardConnector.BluetoothIsNotAvailable += HandleBoardConnectorBluetoothIsNotAvailable;
            boardConnector.BluetoothIsNotEnabled += HandleBoardConnectorBluetoothIsNotEnabled;
            boardConnector.BluetoothScanForDevice += HandleBoardConnectorBluetoothScanForDevice;
            boardConnector.ErrorOccured += HandleBoardConnectorErrorOccured;

            // Board events drive connection feedback, status labels, logging animations, progress
            // dialogs, DTC lists and setting acknowledgements.
            board.NotAuthorized += HandleBoardNotAuthorized;
            board.Connecting += HandleBoardConnecting;
            board.Connected += HandleBoardConnected;
            board.Disconnecting += HandleBoardDisconnecting;
            board.Disconnected += HandleBoardDisconnected;
            board.StatusReceived += HandleBoardStatusReceived;
            board.ScanSpeedChanged += HandleBoardScanSpeedChanged;
            board.DealerModeChanged += HandleBoardDealerModeChanged;
            board.KeepClearedDTCChanged += HandleBoardKeepClearedDTCChanged;
            board.JetNozzleTiltChanged += HandleBoardJetNozzleTiltChanged;
            board.OldBoardDetected += HandleOldBoardDetected;
            board.ProgramRequiresUpdate += HandleBoardProgramRequiresUpdate;
            board.ProgramUpdated += HandleBoardProgramUpdated;
            board.ProgramUpdateFailed += HandleBoardProgramUpdateFailed;
            board.LoggingEngineStarted += HandleBoardLoggingEngineStarted;
            board.LoggingEngineStopped += HandleBoardLoggingEngineStopped;
            // Errors from the board and from the logs share HandleErrorOccurred, which treats the
            // text it receives as a resource name.
            board.ErrorOccurred += HandleErrorOccurred;
            board.LoggingCANStarted += HandleBoardLoggingCANStarted;
            board.LoggingCANStopped += HandleBoardLoggingCANStopped;
            board.ProcessingStarted += HandleProcessingStarted;
            board.ProcessingProgressed += HandleProcessingProgressed;
            board.ProcessingStopped += HandleProcessingStopped;
            board.DTCCodesUpdated += HandleBoardDTCCodesUpdated;
            board.DTCCodesCleared += HandleBoardDTCCodesCleared;

            engineValues.AlarmActiveChanged += HandleEngineValuesAlarmActiveChanged;
            engineValues.PIDAvailabilityChanged += HandlePIDAvailabilityChanged;

            engineStatusInquirer.Updated += HandleEngineStatusInquirerUpdated;

            serverConnector.Failed += HandleServerConnectorFailed;

            banks.Changed += HandleValuesBanksCollectionChanged;

            logs.Changed += HandleLogsChanged;
            logs.ErrorOccurred += HandleErrorOccurred;
            // Log moves reuse the board's processing handlers, so moving a log shows the same
            // progress dialog as board processing.
            logs.MoveLogStarted += HandleProcessingStarted;
            logs.MoveLogProgressed += HandleProcessingProgressed;
            logs.MoveLogStopped += HandleProcessingStopped;
            logs.FileSaved += HandleLogFileSaved;

            server.InternetConnectionRequired += HandleInternetConnectionRequired;
            server.ExceptionOccurred += HandleExceptionOccurred;

            userManager.SignInRequired += HandleUserSignInRequired;
            userManager.Changed += HandleUserChanged;
            userManager.SignInStarted += HandleSignInStarted;
            userManager.SignInStopped += HandleSignInStopped;

            userActions.Changed += HandleUserActionsChanged;
            userActions.Run += HandleRunUserAction;
            userActions.NoRoleToRun += HandleNoRoleToRunUserAction;
            userActions.SelectChild += HandleSelectUserActionChild;


            onlineLocationInquirer.Failed += HandleOnlineLocationInquirerFailed;
            onlineLocationInquirer.Changed += HandleOnlineLocationInquirerChanged;

            remoteDevicesManager.Updated += HandleRemoteDevicesManagerUpdated;

            onlineLogManager.Failed += HandleOnlineLogManagerFailed;
            onlineLogManager.Changed += HandleOnlineLogManagerChanged;

            messagesManager.MessagesChanged += HandleMessagesChanged;
            messagesManager.RecipientsChanged += HandleRecipientsChanged;
            messagesManager.StatusChanged += HandleChatStatusChanged;
        }

        void HandleChatStatusChanged()
        {
            ViewSetChatStatus();
        }
        /// <summary>
        /// Chat availability is read from the manager at view start and again on every
        /// StatusChanged.
        /// </summary>
        private void ViewSetChatStatus()
        {
            view.SetChatStatus(messagesManager.ChatEnabled);
        }
        void HandleRecipientsChanged()
        {
            ViewUpdateChatRecipients();
        }

        /// <summary>
        /// The argument counts newly received messages. The list is refreshed even when it is zero,
        /// but the sound and the new-message notice run only when it is above zero; for example, 2
        /// plays one sound and reports two messages.
        /// </summary>
        void HandleMessagesChanged(int newReceivedMessagesCount)
        {
            ViewUpdateChatMessages();
            if (newReceivedMessagesCount > 0)
            {
                view.PlaySoundNotification();
                view.ShowNewChatMessagesReceived(newReceivedMessagesCount);
            }
        }

        private void HandleServerConnectorFailed()
        {
            view.ShowMessage(Resources.ViewConnectionWithServerFailedError);
        }

        /// <summary>
        /// The map is rebuilt on every update: all markers are cleared, then only devices whose
        /// location is available for display are drawn again.
        /// </summary>
        private void HandleRemoteDevicesManagerUpdated(List<RemoteDevice> remoteDevicesList)
        {
            view.ClearAllMapLocations();
            foreach (var remoteDevice in remoteDevicesList.Where(d => d.Location.AvailableForDisplay))
            {
                view.SetUserLocationOnMap(remoteDevice);
            }
        }

        private void HandleOnlineLocationInquirerChanged()
        {
            // The my-location button is visible exactly while the location inquirer is turned on.
            view.SetMapMyLocationButtonVisibility(onlineLocationInquirer.TurnedOn);
        }

        /// <summary>
        /// Only the no-provider case offers a dialog that links to the location source settings.
        /// The other two listed reasons show a plain acknowledgement. Any reason not listed shows
        /// nothing.
        /// </summary>
        private void HandleOnlineLocationInquirerFailed(OnlineLocationInquirerFailureReason failureReason)
        {
            var dialogSettings = new DialogSettings
                {
                    Title = Resources.ViewOnlineLocationInquirerFailedTitle
                };

            switch (failureReason)
            {
                case OnlineLocationInquirerFailureReason.NoProvider:
                    dialogSettings.Message = Resources.ViewOnlineLocationInquirerFailedNoProviderMessage;
                    view.ShowDialogWithLocationSourceSettings(dialogSettings);
                    break;
                case OnlineLocationInquirerFailureReason.NoRole:
                    dialogSettings.Message = Resources.ViewOnlineLocationInquirerFailedNoRoleMessage;
                    view.ShowAcknowledgeDialog(dialogSettings);
                    break;
                case OnlineLocationInquirerFailureReason.NoInternetConnection:
                    dialogSettings.Message = Resources.ViewOnlineLocationInquirerFailedNoInternetMessage;
                    view.ShowAcknowledgeDialog(dialogSettings);
                    break;
            }
        }

        private void HandleOldBoardDetected()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewOldBoardDetectedTitle,
                Message = Resources.ViewOldBoardDetectedMessage
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardKeepClearedDTCChanged()
        {
            // The message shows the setting after the change, on or off, using the shared
            // switchable strings.
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardChangeKeepClearedDTCTitle,
                Message = board.KeepClearedDTC ? Resources.ViewUserActionSwitchableOn : Resources.ViewUserActionSwitchableOff
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleLogFileSaved()
        {
            view.ShowMessage(Resources.ViewLogCommandSaveAsCsvFileSuccess);
        }

        private void HandleConfigurationDecimalSeparatorChanged()
        {
            // Each unit or separator change reports the new choice as the dialog message, using
            // its Name or Value.
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewUserActionDecimalSeparatorChanged,
                Message = configuration.DecimalSeparator.Name
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleConfigurationTemperatureUnitChanged()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewUserActionTemperatureUnitChanged,
                Message = configuration.TemperatureUnit.Value
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleConfigurationPressureUnitChanged()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewUserActionPressureUnitChanged,
                Message = configuration.PressureUnit.Value
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleConfigurationAfrUnitChanged()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewUserActionAfrUnitChanged,
                Message = configuration.AfrUnit.Value
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleConfigurationLambdaCalibrationChanged()
        {
            // The calibration value is formatted with the current configuration passed in as its
            // context.
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewUserActionConfigurationLambdaCalibrationChanged,
                Message = configuration.LambdaCalibration.GetValueFormatted(configuration)
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleChatNotificationsChanged()
        {
            var dialogSettings = new DialogSettings
                                     {
                                         Title = Resources.ViewUserActionChatNotificationsChangedTitle,
                                         Message = configuration.ChatNotificationsTurnedOn ? Resources.ViewUserActionSwitchableOn : Resources.ViewUserActionSwitchableOff
                                     };
            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleAutoStartOnlineLocationChanged()
        {
            var dialogSettings = new DialogSettings
                                     {
                                         Title = Resources.ViewUserActionNameAutoStartOnlineLocation,
                                         Message = configuration.AutoStartOnlineLocationTurnedOn ? Resources.ViewUserActionSwitchableOn : Resources.ViewUserActionSwitchableOff
                                     };
            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardDealerModeChanged()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardChangeDealerModeTitle,
                Message = board.DealerMode ? Resources.ViewUserActionSwitchableOn : Resources.ViewUserActionSwitchableOff
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleSignInStopped()
        {
            view.DismissProgressDialog();
        }

        private void HandleSignInStarted(string title, string message)
        {
            // Sign-in progress is indeterminate: true with a maximum of 0, the same form the
            // connection-lost dialog uses.
            view.ShowProgressDialog(title, message, true, 0);
        }

        private void HandleBoardNotAuthorized(bool verifiedWithServer)
        {
            // When verifiedWithServer is true the plain no-role message is shown; when it is
            // false, the no-role-and-no-internet message is shown.
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardConnectTitle,
                Message = verifiedWithServer ? Resources.ViewUserActionNoRoleToRun : Resources.ViewUserActionNoRoleAndNoInternetToRun
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleOnlineLogManagerFailed(string errorMessageId)
        {
            // The failure arrives as a resource id and is resolved to text. An id with no matching
            // resource gives a null message.
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewOnlineLogErrorTitle,
                Message = GetResString(errorMessageId)
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleOnlineLogManagerChanged()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewOnlineLogChangedTitle,
                Message =
                    onlineLogManager.TurnedOn ? Resources.ViewUserActionSwitchableOn : Resources.ViewUserActionSwitchableOff
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardProgramUpdateFailed()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardTransferProgramUpdateErrorTitle,
                Message = Resources.ViewBoardTransferProgramUpdateErrorMessage
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardProgramUpdated()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardTransferProgramUpdatedTitle,
                Message = Resources.ViewBoardTransferProgramUpdatedMessage
            };

            // This uses the dedicated program-updated dialog. Its acknowledgement raises
            // ProgramUpdatedAcknowledged, which closes the activity.
            view.ShowAcknowledgeProgramUpdatedDialog(dialogSettings);
        }

        private void HandleBoardDTCCodesCleared()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardClearDTCCodesTitle,
                Message = Resources.ViewBoardClearDTCCodesMessage
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardDTCCodesUpdated()
        {
            // The title is the resource label, a colon and the code count. For example, three
            // codes give the label followed by ": 3".
            var title = string.Format("{0}: {1}",
                Resources.ViewBoardReadDTCCodesListTitle,
                board.DtcCodesList.Count);

            view.ShowDTCCodesList(title, board.DtcCodesList);
        }

        private void HandleBoardLoggingCANStopped()
        {
            // CAN logging and engine logging share the same button animation, and both switch to
            // the logs tab when they stop.
            ViewStopRecordLogButtonAnimation();
            ViewShowLogsTab();
        }

        private void HandleBoardLoggingCANStarted()
        {
            ViewStartRecordLogButtonAnimation();
        }

        private void HandleSelectUserActionChild(UserAction parentUserAction)
        {
            // Shows the children of a grouped action under the parent's localized name.
            view.ShowUserActionChildren(GetResString(parentUserAction.NameResourceId),
                                        userActions.GetChildrenUserActionsList(parentUserAction));
        }

        private string GetResString(string resourceId)
        {
            // Looks the name up in the resource manager for the current UI culture.
            // ResourceManager.GetString returns null when the name has no entry.
            return Resources.ResourceManager.GetString(resourceId);
        }

        void HandleNoRoleToRunUserAction(UserAction userAction, bool verified)
        {
            // The title is the action's localized name. As in HandleBoardNotAuthorized, verified
            // chooses between the two no-role messages.
            var dialogSettings = new DialogSettings
            {
                Title = GetResString(userAction.NameResourceId),
                Message = verified ? Resources.ViewUserActionNoRoleToRun : Resources.ViewUserActionNoRoleAndNoInternetToRun
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleRunUserAction(UserAction userAction)
        {
            // Most cases call one model method. The change events for those methods show the
            // acknowledgement dialogs defined above. Lambda calibration and jet nozzle tilt open
            // their own views instead. Any type not listed shows a fixed English message.
            switch (userAction.Type)
            {
                case UserActionType.LogCANMessages:
                    board.StartStopCANMessagesLogging();
                    break;

                case UserActionType.LogAllCAN250:
                    board.StartStopCANAll250Logging();
                    break;

                case UserActionType.LogAllCAN500:
                    board.StartStopCANAll500Logging();
                    break;

                case UserActionType.AfrUnit:
                    configuration.ChangeAfrUnitType();
                    break;

                case UserActionType.PressureUnit:
                    configuration.ChangePressureUnitType();
                    break;

                case UserActionType.TemperatureUnit:
                    configuration.ChangeTemperatureUnitType();
                    break;

                case UserActionType.DecimalSeparator:
                    configuration.ChangeDecimalSeparatorType();
                    break;

                case UserActionType.ReadDTC:
                    board.ReadDTCCodes();
                    break;

                case UserActionType.ClearDTC:
                    board.ClearDTCCodes();
                    break;

                case UserActionType.ScanSpeed:
                    board.ChangeScanSpeed();
                    break;

                case UserActionType.OnlineLog:
                    onlineLogManager.Switch();
                    break;

                case UserActionType.DealerMode:
                    board.ChangeDealerMode();
                    break;

                case UserActionType.KeepClearedDTC:
                    board.ChangeKeepClearedDTC();
                    break;

                case UserActionType.LambdaCalibration:
                    ViewShowLambdaCalibrationView();
                    break;

                case UserActionType.JetNozzleTilt:
                    ViewShowJetNozzleTiltView();
                    break;

                case UserActionType.OnlineLocation:
                    onlineLocationInquirer.Switch();
                    break;

                case UserActionType.AutoStartOnlineLocation:
                    configuration.ChangeAutomaticallyStartOnlineLocation();
                    break;

                case UserActionType.ChatNotifications:
                    configuration.ChangeChatNotifications();
                    break;

                default:
                    view.ShowMessage("Sorry, this action is not implemented yet");
                    break;
            }
        }



        private void ViewShowLambdaCalibrationView()
        {
            view.ShowLambdaCalibrationView();
        }

        private void ViewShowJetNozzleTiltView()
        {
            view.ShowJetNozzleTiltView();
        }

        private void HandleUserActionsChanged()
        {
            ViewShowUserActions();
        }

        private void ViewShowUserActions()
        {
            view.ShowUserActions(userActions.GetUserActionsList());
        }

        private void HandleUserChanged()
        {
            ViewSetUserAccountName();
        }

        private void HandleExceptionOccurred(string exceptionMessage)
        {
            // Server exception text is shown as received, without any resource lookup.
            view.ShowMessage(exceptionMessage);
        }

        private void HandleInternetConnectionRequired()
        {
            view.ShowMessage(Resources.ViewServerPleaseTurnOnInternetConnection);
        }

        private void HandleUserSignInRequired()
        {
            view.ShowMessage(Resources.ViewUserPleaseSignIn);
        }

        private void HandleProcessingStopped()
        {
            view.DismissProgressDialog();
        }

        private void HandleProcessingProgressed(int progress)
        {
            // The value is added to the bar's current progress; it is not an absolute position.
            view.IncrementProgressBy(progress);
        }

        private void HandleProcessingStarted(string titleName, string messageName, bool indeterminate, int progressMax)
        {
            // Title and message arrive as resource names and are resolved here. The indeterminate
            // flag and progressMax are passed to the view unchanged.
            view.ShowProgressDialog(GetResString(titleName), GetResString(messageName), indeterminate, progressMax);
        }

        private void HandleErrorOccurred(string messageName)
        {
            // If the resource lookup finds nothing, or finds an empty string, the name itself is
            // shown, so an unknown name still produces readable text. For example, a name with no
            // entry appears as the error prefix, a colon and the name.
            string rawMessage = GetResString(messageName);
            if (rawMessage == null || rawMessage == "")
            {
                rawMessage = messageName;
            }

            string message = string.Format("{0}: {1}", Resources.ViewErrorPrefix, rawMessage);

            view.ShowMessage(message);
        }

        private void HandleLogsChanged()
        {
            ViewShowLogs();
        }

        private void HandleEngineValuesAlarmActiveChanged(StatusValueType statusValueType)
        {
            // Animation is started or stopped for every bank that shows the changed value type:
            // first the one-and-only bank if it is selected, then each non-empty bank among the
            // first view.BanksCount. For example, if banks 1 and 3 both show Rpm, an Rpm alarm
            // change updates both.
            if (banks.IsOneAndOnlyBankSelected
                && banks.OneAndOnlyBank.ValueType == statusValueType)
            {
                if (engineValues[statusValueType].AlarmActive)
                    view.StartBankAnimation(banks.OneAndOnlyBankIndex);
                else
                    view.StopBankAnimation(banks.OneAndOnlyBankIndex);
            }

            for (int i = 0; i < view.BanksCount; i++)
            {
                if (!banks.Banks[i].Empty && banks.Banks[i].ValueType == statusValueType)
                {
                    if (engineValues[statusValueType].AlarmActive)
                        view.StartBankAnimation(i);
                    else
                        view.StopBankAnimation(i);
                }
            }
        }

        private void HandlePIDAvailabilityChanged()
        {
            // A PID turned on or off changes the label text, so only labels are redrawn.
            ViewSetBanksLabels();
        }

        private void HandleValuesBanksCollectionChanged()
        {
            // A bank change can affect both the labels and the layout in use, so both are redrawn.
            ViewSetBanksLabels();
            ViewSetBanksVisibility();
        }

        private void HandleConfigurationChanged()
        {
            // A unit change alters the bank labels, the gauge dials and the thermometer scales, so
            // all three are redrawn.
            ViewSetBanksLabels();
            ViewSetGaugesBoundariesBackgroundsAndScales();
            ViewSetTermometersBoundariesAndBackgrounds();
        }

        private void ViewSetBanksVisibility()
        {
            // Switches between the single-bank and multi-bank layouts and clears the chart each
            // time, so plotting starts over after any bank change. In single mode the animation
            // follows the value's AlarmActive state; in multi mode the animation at
            // OneAndOnlyBankIndex is stopped.
            view.SetOneAndOnlyBankVisibility(banks.IsOneAndOnlyBankSelected);
            view.ResetChart();
            if (banks.IsOneAndOnlyBankSelected)
            {
                if (engineValues[banks.OneAndOnlyBank.ValueType].AlarmActive)
                    view.StartBankAnimation(banks.OneAndOnlyBankIndex);
                else
                    view.StopBankAnimation(banks.OneAndOnlyBankIndex);
            }
            else
                view.StopBankAnimation(banks.OneAndOnlyBankIndex);
        }

        private void HandleBoardScanSpeedChanged()
        {
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardChangeFastScanSpeedTitle,
                Message = board.FastScanSpeed ? Resources.ViewUserActionSwitchableOn : Resources.ViewUserActionSwitchableOff
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardJetNozzleTiltChanged()
        {
            // The tilt is formatted with the current configuration, the same way as the lambda
            // calibration message.
            var dialogSettings = new DialogSettings
            {
                Title = Resources.ViewBoardChangeJetNozzleTiltTitle,
                Message = board.JetNozzleTilt.GetValueFormatted(configuration)
            };

            view.ShowAcknowledgeDialog(dialogSettings);
        }

        private void HandleBoardConnectorErrorOccured(string errorMessage)
        {
            // The connector's text is shown as given after a fixed prefix, unlike
            // HandleErrorOccurred, which resolves resource names.
            string message = string.Format("{0}: {1}", Resources.ViewConnectionWithBoardErrorOccurred, errorMessage);
            view.ShowMessage(message);
        }

        private void ViewShowBluetoothRecoveryProgressDialog()
        {
            // This indeterminate dialog stays open until something calls DismissProgressDialog,
            // such as HandleBluetoothDisconnectionConfirmed or HandleProcessingStopped.
            view.ShowProgressDialog(Resources.ConnectionLostTitle,
                Resources.ConnectionLostMessage, true, 0);
        }

        private void HandleBoardConnectorBluetoothScanForDevice()
        {
            // Tells the user a search is running, then asks the view to scan for Bluetooth
            // devices.
            view.ShowMessage(Resources.ViewBluetoothScanForDevice);
            view.ScanBluetoothDevices();
        }

        private void HandleBoardConnectorBluetoothIsNotEnabled()
        {
            view.ShowMessage(Resources.ViewBluetoothIsNotEnabled);
        }

        private void HandleBoardConnectorBluetoothIsNotAvailable()
        {
            view.ShowMessage(Resources.ViewBluetoothIsNotAvailable);
        }

        private void HandleBoardDisconnecting()
        {
            view.ShowMessage(Resources.ViewBoardDisconnecting);
        }

        private void HandleBoardConnecting()
        {
            view.ShowMessage(Resources.ViewBoardConnecting);
        }

        private void HandleBoardLoggingEngineStopped()
        {
            ViewStopRecordLogButtonAnimation();
            ViewShowLogsTab();
        }

        private void ViewShowLogsTab()
        {
            view.ShowTab(LanraRioActivityTabType.Logs);
        }

        private void HandleBoardLoggingEngineStarted()
        {
            ViewStartRecordLogButtonAnimation();
        }

        private void ViewStopRecordLogButtonAnimation()
        {
            view.StopRecordLogButtonAnimation();
        }

        private void ViewStartRecordLogButtonAnimation()
        {
            view.StartRecordLogButtonAnimation();
        }

        private void HandleEngineStatusInquirerUpdated()
        {
            // Every live display is refreshed from the latest values on each inquirer update.
            ViewSetTermometersValues();
            ViewSetGaugesValues();
            ViewSetBanksValues();
            ViewSetEcuPowerLabelValueAndColorIfBoardEcuConnected();
            ViewSetEngineCheckImage();
        }

        private void ViewSetEcuPowerLabelValueAndColorIfBoardEcuConnected()
        {
            // ECU power is shown only while both the board link and the ECU link are up. Otherwise
            // the label keeps the text set by HandleBoardStatusReceived or
            // HandleBoardDisconnected.
            if (board.IsConnected && board.IsConnectedWithEcu)
            {
                var value = engineStatusInquirer.Values[StatusValueType.EcuPower];
                view.SetEcuPowerLabelValueAndColor(value.ValueFormattedWithUnit, value.Color);
            }
        }

        private void ViewSetEngineCheckImage()
        {
            var value = engineStatusInquirer.Values[StatusValueType.DtcCode];
            // The check-engine image is lit when the DtcCode value has non-empty text, and cleared
            // when that text is null or empty.
            view.SetEngineCheckImage(value.TextValue != null && value.TextValue != "");
        }

        private void ViewSetDisconnectedEngineCheckImage()
        {
            view.SetEngineCheckImage(false);
        }

        private void ViewSetTermometersValues()
        {
            // Raw numeric values are passed here. The scale ranges for the current unit were set
            // by ViewSetTermometersBoundariesAndBackgrounds.
            view.SetTermometerValue(LanraRioActivityTermometerType.Engine,
                engineStatusInquirer.Values[StatusValueType.TempEngine].Value);
            view.SetTermometerValue(LanraRioActivityTermometerType.Exhaust,
                engineStatusInquirer.Values[StatusValueType.TempExhaust].Value);
            view.SetTermometerValue(LanraRioActivityTermometerType.Intake,
                engineStatusInquirer.Values[StatusValueType.TempIntake].Value);
        }

        private void ViewSetGaugesValues()
        {
            // Values are passed raw, with the dials set up by
            // ViewSetGaugesBoundariesBackgroundsAndScales.
            view.SetGaugeValue(LanraRioActivityGaugeType.Pressure,
                engineStatusInquirer.Values[StatusValueType.Pressure].Value);
            view.SetGaugeValue(LanraRioActivityGaugeType.Rpm,
                engineStatusInquirer.Values[StatusValueType.Rpm].Value);
            view.SetGaugeValue(LanraRioActivityGaugeType.Afr,
                engineStatusInquirer.Values[StatusValueType.Afr].Value);
            view.SetGaugeValue(LanraRioActivityGaugeType.Throttle,
                engineStatusInquirer.Values[StatusValueType.Throttle].Value);
        }

        private void ViewSetBanksValues()
        {
            // In single-bank mode only that bank is updated, and its value is added to the chart
            // together with its minimum and maximum. In multi-bank mode each non-empty bank among
            // the first view.BanksCount shows its formatted value, and the chart receives nothing.
            if (banks.IsOneAndOnlyBankSelected)
            {
                var value = engineStatusInquirer.Values[banks.OneAndOnlyBank.ValueType];

                view.SetBankValue(banks.OneAndOnlyBankIndex, value.ValueFormattedWithUnit);
                view.AddChartValue(value.Value, value.MinimumValue, value.MaximumValue);
            }
            else
            {
                for (int i = 0; i < view.BanksCount; i++)
                {
                    if (!banks.Banks[i].Empty)
                        view.SetBankValue(i,
                            engineStatusInquirer.Values[banks.Banks[i].ValueType].ValueFormattedWithUnit);
                }
            }
        }

        private void ViewSetBanksLabels()
        {
            // Every bank slot gets a label, and empty slots get an empty string. The one-and-only
            // slot is then relabelled from OneAndOnlyBank, which overrides the label the loop gave
            // that index.
            for (int i = 0; i < view.BanksCount; i++)
            {
                if (!banks.Banks[i].Empty)
                    view.SetBankLabel(i,
                        engineStatusInquirer.Values[banks.Banks[i].ValueType].LabelWithPIDAvailability);
                else
                    view.SetBankLabel(i, "");
            }

            if (banks.IsOneAndOnlyBankSelected)
                view.SetBankLabel(banks.OneAndOnlyBankIndex,
                    engineStatusInquirer.Values[banks.OneAndOnlyBank.ValueType].LabelWithPIDAvailability);
        }

        private void HandleBoardDisconnected()
        {
            // Clears everything that came from the board, restores the tap-to-connect label,
            // announces the disconnection and then opens the connection-lost progress dialog.
            ViewSetDisconnectedEcuPower();
            view.SetVINValue("");
            view.SetEngineNumberValue("");
            ViewSetDisconnectedEngineCheckImage();
            view.ShowMessage(Resources.ViewBoardDisconnected);
            ViewShowBluetoothRecoveryProgressDialog();
        }

        private void ViewSetDisconnectedEcuPower()
        {
            view.SetEcuPowerLabelValueAndColor(Resources.ViewBoardTapToConnect, ValueColor.White);
        }

        private void HandleBoardStatusReceived()
        {
            // With an ECU link, the label is blanked, VIN and engine number are shown and the
            // check image is cleared; the next inquirer update fills in ECU power and the check
            // image. Without an ECU link, the label shows the dealer-mode or not-connected text in
            // orange.
            if (board.IsConnectedWithEcu)
            {
                view.SetEcuPowerLabelValueAndColor("", ValueColor.White);
                view.SetVINValue(board.Vin);
                view.SetEngineNumberValue(board.EngineNumber);
                ViewSetDisconnectedEngineCheckImage();
            }
            else
            {
                if (board.DealerMode)
                {
                    view.SetEcuPowerLabelValueAndColor(Resources.ViewBoardInDealerMode, ValueColor.Orange);
                }
                else
                {
                    view.SetEcuPowerLabelValueAndColor(Resources.ViewBoardEcuNotConnected, ValueColor.Orange);
                }
            }
        }

        private void HandleBoardConnected()
        {
            view.ShowMessage(Resources.ViewBoardConnected);
        }

        private void HandleBoardProgramRequiresUpdate()
        {
            // The title carries the static BoardProgram.Number, and the message carries the
            // connected board's ProgramNumber. Confirming the dialog raises
            // ProgramUpdateConfirmed, which starts the transfer.
            var dialogSettings = new DialogSettings
            {
                Title = string.Format(Resources.ViewBoardTransferProgramRequiredTitle, BoardProgram.Number.ToString()),
                Message = string.Format(Resources.ViewBoardTransferProgramRequiredMessage, board.ProgramNumber.ToString())
            };

            view.ShowUpdateProgramConfirmDialog(dialogSettings);
        }

        /// <summary>
        /// Runs at view start and on every configuration change, and reads only the AFR unit type
        /// and the pressure unit type.
        /// </summary>
        private void ViewSetGaugesBoundariesBackgroundsAndScales()
        {
            // Each AFR unit has its own dial background and range: 0.64 to 1.36 for Lambda and 10
            // to 20 for AFR. Any other unit leaves the previous settings in place.
            if (configuration.AfrUnitType == AfrUnitType.Lambda)
            {
                view.SetGaugeBackgroundResource(LanraRioActivityGaugeType.Afr, Resource.Drawable.afr);
                view.SetGaugeMinimumValue(LanraRioActivityGaugeType.Afr, 0.64f);
                view.SetGaugeMaximumValue(LanraRioActivityGaugeType.Afr, 1.36f);
            }
            else if (configuration.AfrUnitType == AfrUnitType.AFR)
            {
                view.SetGaugeBackgroundResource(LanraRioActivityGaugeType.Afr, Resource.Drawable.afr_us);
                view.SetGaugeMinimumValue(LanraRioActivityGaugeType.Afr, 10f);
                view.SetGaugeMaximumValue(LanraRioActivityGaugeType.Afr, 20f);
            }

            // kPa uses 0 to 25 with a value scale of 10, and psi uses -15 to 22 with a scale of
            // 1. Any other unit keeps the previous dial.
            if (configuration.PressureUnitType == PressureUnitType.kPa)
            {
                view.SetGaugeBackgroundResource(LanraRioActivityGaugeType.Pressure,
                                                Resource.Drawable.pressure);
                view.SetGaugeMinimumValue(LanraRioActivityGaugeType.Pressure, 0f);
                view.SetGaugeMaximumValue(LanraRioActivityGaugeType.Pressure, 25f);
                view.SetGaugeValueScale(LanraRioActivityGaugeType.Pressure, 10);
            }
            else if (configuration.PressureUnitType == PressureUnitType.psi)
            {
                view.SetGaugeBackgroundResource(LanraRioActivityGaugeType.Pressure,
                                                Resource.Drawable.pressure_us);
                view.SetGaugeMinimumValue(LanraRioActivityGaugeType.Pressure, -15f);
                view.SetGaugeMaximumValue(LanraRioActivityGaugeType.Pressure, 22f);
                view.SetGaugeValueScale(LanraRioActivityGaugeType.Pressure, 1);
            }
        }

        /// <summary>
        /// The Fahrenheit bounds are the Celsius bounds converted: -10 °C is 14 °F, 120 °C is 248
        /// °F, 140 °C is 284 °F and 100 °C is 212 °F. Any other unit type leaves the previous
        /// settings in place.
        /// </summary>
        private void ViewSetTermometersBoundariesAndBackgrounds()
        {
            if (configuration.TemperatureUnitType == TemperatureUnitType.C)
            {
                view.SetTermometerBackgroundBitmap(LanraRioActivityTermometerType.Engine, Resource.Drawable.temp_engine);
                view.SetTermometerMinimumValue(LanraRioActivityTermometerType.Engine, -10f);
                view.SetTermometerMaximumValue(LanraRioActivityTermometerType.Engine, 120f);

                view.SetTermometerBackgroundBitmap(LanraRioActivityTermometerType.Exhaust, Resource.Drawable.temp_exhaust);
                view.SetTermometerMinimumValue(LanraRioActivityTermometerType.Exhaust, -10f);
                view.SetTermometerMaximumValue(LanraRioActivityTermometerType.Exhaust, 140f);

                view.SetTermometerBackgroundBitmap(LanraRioActivityTermometerType.Intake, Resource.Drawable.temp_intake);
                view.SetTermometerMinimumValue(LanraRioActivityTermometerType.Intake, -10f);
                view.SetTermometerMaximumValue(LanraRioActivityTermometerType.Intake, 100f);
            }
            else if (configuration.TemperatureUnitType == TemperatureUnitType.F)
            {
                view.SetTermometerBackgroundBitmap(LanraRioActivityTermometerType.Engine, Resource.Drawable.temp_engine_us);
                view.SetTermometerMinimumValue(LanraRioActivityTermometerType.Engine, 14f);
                view.SetTermometerMaximumValue(LanraRioActivityTermometerType.Engine, 248);
                view.SetTermometerBackgroundBitmap(LanraRioActivityTermometerType.Exhaust, Resource.Drawable.temp_exhaust_us);
                view.SetTermometerMinimumValue(LanraRioActivityTermometerType.Exhaust, 14f);
                view.SetTermometerMaximumValue(LanraRioActivityTermometerType.Exhaust, 284f);
                view.SetTermometerBackgroundBitmap(LanraRioActivityTermometerType.Intake, Resource.Drawable.temp_intake_us);
                view.SetTermometerMinimumValue(LanraRioActivityTermometerType.Intake, 14f);
                view.SetTermometerMaximumValue(LanraRioActivityTermometerType.Intake, 212f);
            }
        }

        /// <summary>
        /// Creates the LanraRio value alarm setter controller.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="bankIndex">Index of the bank.</param>
        /// <returns>ValueAlarmController.</returns>
        public ValueAlarmController CreateValueAlarmController(ValueAlarmActivity activity, int bankIndex)
        {
            // The child controller receives the value entry for the bank's current type, so the
            // alarm edited there belongs to that value type.
            return new ValueAlarmController(activity, engineStatusInquirer.Values[banks.GetValueType(bankIndex)]);
        }


        /// <summary>
        /// Creates the lambda calibration controller.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <returns>LambdaCalibrationController.</returns>
        public LambdaCalibrationController CreateLambdaCalibrationController(LambdaCalibrationActivity activity)
        {
            // Passes the shared configuration, whose LambdaCalibrationChanged event this
            // controller also handles.
            return new LambdaCalibrationController(activity, configuration);
        }

        /// <summary>
        /// Creates the jet nozzle tilt controller.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <returns>JetNozzleTiltController.</returns>
        public JetNozzleTiltController CreateJetNozzleTiltController(JetNozzleTiltActivity activity)
        {
            // Receives the same configuration and board that this controller uses.
            return new JetNozzleTiltController(activity, configuration, board);
        }

        public AfrChartController CreateAfrChartController(AfrChartActivity activity, int logIndex)
        {
            // The log is loaded through GetLogWithValues rather than GetLog before being passed to
            // the chart controller.
            var log = logs.GetLogWithValues(logIndex);
            return new AfrChartController(activity, log);
        }

        private void ViewShowLogs()
        {
            // Replaces the logs list with the collection's current logs. This also runs whenever
            // logs raises Changed.
            view.ShowLogsList(logs.GetLogs());
        }

        /// <summary>
        /// Creates the sign in controller.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <returns>SignInController.</returns>
        public SignInController CreateSignInController(SignInActivity activity)
        {
            // Sign-in works on the shared user manager, whose Changed event updates the account
            // name shown here.
            return new SignInController(activity, userManager);
        }

        /// <summary>
        /// Creates the register controller.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <returns>RegisterController.</returns>
        public RegisterController CreateRegisterController(RegisterActivity activity)
        {
            // Registration uses the same user manager instance as sign-in.
            return new RegisterController(activity, userManager);
        }

        /// <summary>
        /// Creates the log notes controller.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public LogNotesController CreateLogNotesController(LogNotesActivity activity, int selectedLogIndex)
        {
            // The notes controller receives both the collection and the selected log, which is
            // looked up by index once, when the controller is created.
            return new LogNotesController(activity, logs, logs.GetLog(selectedLogIndex));
        }
    }
}
