/*
 * Drives a data-logging board through an IBoardConnector using short byte commands, most of them
 * ending in '#', and mirrors the board's state to listeners through events. When the connector
 * reports a connection, the board's program version is read. A current program then leads to
 * status polling on background threads, which repeats until the board reports the ECU present.
 * Commands send one request and change local state or raise change events only when the board
 * answers with a success byte, and many of them refuse to run in dealer mode. Crucial sends
 * disconnect the connector when no answer arrives, while plain sends only report failure.
 * Connector, UserManager and RemoteDevicesManager must be assigned before the board is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using CyraNor;

namespace LanraRio
{
    // Class that expose all the methods that the board can implement
    public class Board
    {
        // Errors
        private const string ErrorStartLog = "ViewBoardErrorStartLog";
        /// <summary>
        /// These strings, and the others down to ChangePIDAvailabilityError, are passed unchanged
        /// as the argument of ErrorOccurred or as the title and message of ProcessingStarted; the
        /// connection handlers pass plain text to ErrorOccurred instead.
        /// </summary>
        private const string ErrorStopLog = "ViewBoardErrorStopLog";
        private const string ReadDTCCodesError = "ViewBoardReadDTCCodesError";
        private const string ReadDTCCodesProgressTitle = "ViewBoardReadDTCCodesProgressTitle";
        private const string ReadDTCCodesProgressMessage = "ViewBoardReadDTCCodesProgressMessage";
        private const string ClearDTCCodesError = "ViewBoardClearDTCCodesError";
        private const string ChangeFastScanSpeedError = "ViewBoardChangeFastScanSpeedError";
        private const string TransferProgramUpdateError = "ViewBoardTransferProgramUpdateError";
        private const string TransferProgramUpdateProgressTitle = "ViewBoardTransferProgramUpdateProgressTitle";
        private const string TransferProgramUpdateProgressMessage = "ViewBoardTransferProgramUpdateProgressMessage";
        private const string ChangeDealerModeError = "ViewBoardChangeDealerModeError";
        private const string InDealerModeError = "ViewBoardInDealerModeError";
        private const string ChangeKeepClearedDTCError = "ViewBoardChangeKeepClearedDTCError";
        private const string FixUpdateNotRequired = "ViewBoardFixUpdateNotRequired";
        private const string ChangeJetNozzleTiltError = "ViewBoardChangeJetNozzleTiltError";
        private const string ChangePIDAvailabilityError = "ViewBoardChangePIDAvailabilityError";

        // Constants
        private const int vinLength = 12;
        /// <summary>
        /// With vinLength, these are the character counts read for the VIN (12) and the engine
        /// number (8). The serial number takes 5 bytes, which become 10 hex digits. Together they
        /// fix the field offsets in both the status answer and the log header answer.
        /// </summary>
        private const int engineNumberLength = 8;
        private const int serialNumberLength = 5;
        /// <summary>
        /// Pause before each repeat of the status request while the board reports no ECU.
        /// </summary>
        private const int RepeatAskingForBoardStatusIfEcuNotConnectedMs = 1500;

        // Private members
        private ProgramNumber programNumber;
        /// <summary>
        /// These mirror settings held on the board. The status answer writes these fields directly,
        /// so their Changed events fire only when a toggle command succeeds.
        /// </summary>
        private bool fastScanSpeed;
        private bool dealerMode;
        private bool keepClearedDTC;
        private string vin;
        private string engineNumber;
        private string serialNumber;
        // Collaborators
        private IBoardConnector connector;
        private UserManager userManager;
        private RemoteDevicesManager remoteDevicesManager;
        // State
        private bool isConnected;
        /// <summary>
        /// Set from the status answer and from the engine status answer, and cleared by
        /// SetDisconnected.
        /// </summary>
        private bool isConnectedWithEcu;
        private bool isLoggingEngine;
        private bool isLoggingCAN;
        /// <summary>
        /// The same list instance is kept for the board's lifetime: DtcCodesList hands it out, and
        /// ReadDTCCodesThread clears and refills it in place on a worker thread.
        /// </summary>
        private List<DTCCode> dtcCodesList;
        private JetNozzleTilt jetNozzleTilt;
        private PIDAvailability pidAvailability;
        // Events
        public event Action ScanSpeedChanged;
        public event Action DealerModeChanged;
        public event Action KeepClearedDTCChanged;
        // Properties
        // programNumber
        public ProgramNumber ProgramNumber
        {
            get { return programNumber; }
        }
        // fastScanSpeed
        public LogEcuType EcuType { get; set; }
        public bool FastScanSpeed
        {
            get { return fastScanSpeed; }
            // Raises ScanSpeedChanged only when the value actually changes. ChangeScanSpeed is the
            // only caller.
            private set
            {
                if(fastScanSpeed != value)
                {
                    fastScanSpeed = value;
                    if(ScanSpeedChanged != null)
                        ScanSpeedChanged();
                }
            }                
        }
        // dealerMode
        public bool DealerMode
        {
            get { return dealerMode; }
            // Same pattern as FastScanSpeed: the event fires only on a real change, and
            // ChangeDealerMode is the only caller.
            private set
            {
                if(dealerMode != value)
                {
                    dealerMode = value;

                    if(DealerModeChanged != null)
                        DealerModeChanged();
                }
            }            
        }
        // keepClearedDTC
        public bool KeepClearedDTC
        {
            get { return keepClearedDTC; }
            private set
            {
                if(keepClearedDTC != value)
                {
                    keepClearedDTC = value;

                    if(KeepClearedDTCChanged != null)
                        KeepClearedDTCChanged();
                }
            }
        }
        // vin
        public string Vin
        {
            get { return vin; }
        }
        // engineNumber
        public string EngineNumber
        {
            get { return engineNumber; }
        }
        // serialNumber
        public string SerialNumber
        {
            get { return serialNumber; }
        }
        // Events
        public event Action StatusReceived;
        // Collaborators
        // IBoardConnector
        public IBoardConnector Connector
        {
            // Must be assigned before Connect or any command, because every request goes through
            // connector. The four connection events are subscribed on each assignment.
            set
            {
                connector = value;

                connector.Connected += HandleConnectorConnected;
                connector.ConnectionFailed += HandleConnectorConnectionFailed;
                connector.ConnectionLost += HandleConnectorConnectionLost;
                connector.Disconnected += HandleConnectorDisconnected;
            }
        }
        // UserManager
        public UserManager UserManager
        {
            // Must be set before Connect, which asks it for sign-in and role membership.
            set
            {
                userManager = value;
            }
        }
        // RemoteDevicesManager
        public RemoteDevicesManager RemoteDevicesManager
        {
            // Each Updated notification can run board commands through ExecuteWebCommands, on
            // whatever thread raises the event.
            set
            {
                remoteDevicesManager = value;
                remoteDevicesManager.Updated += HandleRemoteDevicesManagerUpdated;
            }
        }
        private void HandleRemoteDevicesManagerUpdated(List<RemoteDevice> remoteDevicesList)
        {
            // Only the entry marked as this device is used for web commands; a list without it
            // runs none.
            RemoteDevice myself = remoteDevicesList.FirstOrDefault(d => d.Myself);
            if (myself != null)
                ExecuteWebCommands(myself);
        }
        #region IBoard implemetation
        public void ChangePIDAvailability(int pidIndex)
        {
            if (CheckDealerMode())
                return;

            // The local bits are changed first because AskToChangePIDAvailability sends the whole
            // BytesData, new bit included. PIDAvailabilityChanged fires only after the board
            // accepts the change.
            pidAvailability.ChangePIDAvailability(pidIndex);

            if (AskToChangePIDAvailability(pidAvailability.BytesData))
                FirePIDAvailabilityChanged();
            else
            {
                // The board kept its bits, so the local toggle is undone.
                pidAvailability.ChangePIDAvailability(pidIndex);
                FireErrorOccurred(ChangePIDAvailabilityError);
            }
        }
        #region RemoteDevice
        private void ExecuteWebCommands(RemoteDevice remoteDevice)
        {
            // Both commands can run in one update, with codes cleared before keep-cleared is
            // flipped. ClearDTCCodes still refuses in dealer mode; ChangeKeepClearedDTC does not
            // check it.
            if (remoteDevice.ClearDTCCommand.Executing)
                ClearDTCCodes();

            if (remoteDevice.ChangeKeepClearedDTCCommand.Executing)
                ChangeKeepClearedDTC();
        }
        #endregion

        #region IBoardConnector implemetation
        private void HandleConnectorDisconnected()
        {
            SetDisconnected();
        }

        /// <summary>
        /// The flag is the verifiedWithServer value that reached
        /// ConnectVerifyRoleWithServerCallback.
        /// </summary>
        public event Action<bool> NotAuthorized;
        #endregion
		
        #region IBoard implementation
        // IsConnected
        public event Action Connecting;
		
        public event Action Connected;
		
		public event Action Disconnecting;
		
        public event Action Disconnected;
		
        public bool IsConnected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// Raises Connected on every call without checking the previous state. It runs before the
        /// program number is read, so listeners see the connection before any version event.
        /// </summary>
        private void SetConnected()
        {
            isConnected = true;
            if(Connected != null)
                Connected();
        }

        private void SetDisconnected()
        {
            // Acting only while connected means that a failure, a loss and a disconnect arriving
            // together raise Disconnected once. The ECU flag is reset too, while the logging flags
            // keep their last values.
            if(isConnected)
            {
                isConnected = false;
                isConnectedWithEcu = false;
                if(Disconnected != null)
                    Disconnected();
            }
        }
        // IsConnectedWithEcu
        public bool IsConnectedWithEcu
        {
            get { return isConnectedWithEcu; }
        }
        // IsLoggingEngine
        public event Action LoggingEngineStarted;
        public event Action LoggingEngineStopped;
        public bool IsLoggingEngine
        {
            get { return isLoggingEngine; }
            // Raises started or stopped according to the new value, and nothing when the value is
            // unchanged. For example, a status answer that repeats true fires no second
            // LoggingEngineStarted.
            private set
            {
                if(isLoggingEngine != value)
                {
                    isLoggingEngine = value;                  
                    if(isLoggingEngine)
                    {
                        if(LoggingEngineStarted != null)
                            LoggingEngineStarted();
                    }
                    else
                    {
                        if(LoggingEngineStopped != null)
                            LoggingEngineStopped();
                    }
                }
            }
        }
        // IsLoggingCAN
        public event Action LoggingCANStarted;
        public event Action LoggingCANStopped;
        public bool IsLoggingCAN
        {
            get { return isLoggingCAN; }
            // Same rule as IsLoggingEngine: only a real change raises LoggingCANStarted or
            // LoggingCANStopped.
            private set
            {
                if(isLoggingCAN != value)
                {
                    isLoggingCAN = value;                    
                    if(isLoggingCAN)
                    {
                        if(LoggingCANStarted != null)
                            LoggingCANStarted();
                    }
                    else
                    {
                        if(LoggingCANStopped != null)
                            LoggingCANStopped();
                    }
                }
            }
        }
        // OldBoardDetected;
        public event Action OldBoardDetected;
        // ProgramRequiresUpdate
        public event Action ProgramRequiresUpdate;
        // ProgramUpdated
        public event Action ProgramUpdated;
        // ProgramUpdateFailed
        public event Action ProgramUpdateFailed;
        // ProcessingStarted
        public event Action<string, string, bool, int> ProcessingStarted;
        // ProcessingProgressed
        public event Action<int> ProcessingProgressed;
        // ProcessingStopped
        public event Action ProcessingStopped;
        // ErrorOccured
        public event Action<string> ErrorOccurred;
        // DTCCodesUpdated
        public event Action DTCCodesUpdated;
        // DTCCodesList
        public List<DTCCode> DtcCodesList
        {
            // Returns the live list, not a copy, so readers can see it emptied and refilled while
            // ReadDTCCodesThread runs.
            get { return dtcCodesList; }
        }
        // DTCCodesCleared
        public event Action DTCCodesCleared;

        // JetNozzleTiltChanged
        public event Action JetNozzleTiltChanged;
        // JetNozzleTilt
        public JetNozzleTilt JetNozzleTilt
        {
            get { return jetNozzleTilt; }
            set
            {
                // The field keeps the same instance, and Change is given the new value; its
                // boolean result alone decides whether JetNozzleTiltChanged fires.
                if(jetNozzleTilt.Change(value))
                {
                    if(JetNozzleTiltChanged != null)
                        JetNozzleTiltChanged();
                }
            }
        }

        // PIDAvailabilityChanged
        public event Action PIDAvailabilityChanged;
        // PIDAvailability
        public PIDAvailability PIDAvailability
        {
            get { return pidAvailability; }
        }
        #endregion
        #endregion
        // Constructor
        public Board()
        {
            isConnected = false;
            isConnectedWithEcu = false;
            // The value holders are created up front so status answers can write into them without
            // null checks; the collaborators stay null until they are assigned.
            programNumber = new ProgramNumber();
            dtcCodesList = new List<DTCCode>();
            jetNozzleTilt = new JetNozzleTilt();
            pidAvailability = new PIDAvailability();
        }

        // Event handlers
        // IBoardConnector
        private void HandleConnectorConnectionFailed()
        {
            // Plain text here, unlike the named error constants, goes to the same ErrorOccurred
            // event.
            FireErrorOccurred("Connection failed");
            SetDisconnected();
        }
        private void HandleConnectorConnectionLost()
        {   
            FireErrorOccurred("Connection lost");
            SetDisconnected();
        }
        private void HandleConnectorConnected()
        {            
            SetConnected();

            // After the program number is read, an old board is reported first and an outdated
            // program second; only a current program goes on to status polling. If the read gets
            // no answer, the crucial send has already disconnected and nothing else happens.
            if(AskForProgramNumber())
                if(IsItOldBoard())
                {
                    if(OldBoardDetected != null)
                        OldBoardDetected();
                }
                else if(DoesProgramRequireUpdate())
                {
                    if(ProgramRequiresUpdate != null)
                        ProgramRequiresUpdate();
                }
                else
                {
                    AskForBoardStatus();
                }
        }

        private bool IsItOldBoard()
        {
            // Any program at 0.67 or below counts as old: 0.67 is old, while 0.68 and 1.0 are not.
            // This runs before the update test, so an old board never gets ProgramRequiresUpdate.
            if(programNumber.Major == 0 && programNumber.Minor <= 67)
                return true;

            return false;
        }

        private bool DoesProgramRequireUpdate()
        {
            // Compares against the program version bundled as BoardProgram.Number.
            return programNumber.IsLessThan(BoardProgram.Number);
        }
        #region IBoard commands
        // Ask for program number
        private bool AskForProgramNumber()
        {
            // Two-byte answer: major, then minor, each 0–255.
            byte[] answer = SendCrucialCommand("V#", 2);
            if(answer != null)
            {
                programNumber.Major = answer[0];
                programNumber.Minor = answer[1];
                return true;
            }
            else
                return false;
        }

        // Something went wrong
        private void BoardDidNotRespondCrucialCommand()
        {
            // Every crucial send that gets no answer ends the connection here.
            connector.Disconnect();
        }
        // Ask for status
        private void AskForBoardStatus()
        {
            // Each call starts a new thread, so status parsing and its events run off the caller's
            // thread. HandleConnectorConnected therefore returns without waiting for the status.
            Thread thread = new Thread(AskForBoardStatusThread);
            thread.Start();
        }

        private void AskForBoardStatusThread()
        {
            // Send the command and receive the status data
            // Data:
            // - Status:                7 bytes
            //  IsConnectedWithEcu        1 byte
            //  IsLoggingEngine           1 byte
            //  IsLoggingCAN              1 byte
            //  Using500EngineEcu         1 byte
            //  DealerModeActive          1 byte
            //  KeepClearedDTC            1 byte
            //  UseFastSpeed              1 byte
            // - JetNozzleTilt data:    2 bytes
            // - PIDAvailability:       2 bytes
            // - VIN:                  12 bytes
            // - EngineNumber:          8 bytes
            // - SerialNumber:          5 bytes
            // TOTAL                   36 bytes

            byte[] answer = SendCrucialCommand("T#", BoardProgram.BoardStatusValuesLength);
            if(answer != null)
            {
                int nextVarIndex = 0;
                // Byte 0. BitConverter.ToBoolean treats any nonzero byte as true. This field is
                // set directly, so nothing announces it until StatusReceived at the end.
                isConnectedWithEcu = BitConverter.ToBoolean(answer, nextVarIndex);
                nextVarIndex++;
                // The logging flags go through their properties, so a change here raises the
                // started or stopped events on this worker thread.
                IsLoggingEngine = BitConverter.ToBoolean(answer, nextVarIndex);
                nextVarIndex++;
                IsLoggingCAN = BitConverter.ToBoolean(answer, nextVarIndex);
                nextVarIndex++;
                bool using500EngineEcu = BitConverter.ToBoolean(answer, nextVarIndex);
                if(using500EngineEcu)
                    EcuType = LogEcuType.Bosch;
                else
                    EcuType = LogEcuType.Siemens;
                nextVarIndex++;
                // Dealer mode, keep-cleared and fast speed are written straight to the fields,
                // bypassing DealerModeChanged, KeepClearedDTCChanged and ScanSpeedChanged;
                // listeners learn of them through StatusReceived.
                dealerMode = BitConverter.ToBoolean(answer, nextVarIndex);
                nextVarIndex++;
                keepClearedDTC = BitConverter.ToBoolean(answer, nextVarIndex);
                nextVarIndex++;
                fastScanSpeed = BitConverter.ToBoolean(answer, nextVarIndex);
                nextVarIndex++;

                // Bytes 7 and 8 carry the jet nozzle tilt.
                byte[] jetNozzleTiltData = new byte[2];
                Array.Copy(answer, nextVarIndex, jetNozzleTiltData, 0, 2);
                jetNozzleTilt.Set(jetNozzleTiltData);
                nextVarIndex += 2;

                byte[] pidAvailabilityData = new byte[PIDAvailability.BytesCount];
                Array.Copy(answer, nextVarIndex, pidAvailabilityData, 0, PIDAvailability.BytesCount);
                pidAvailability.BytesData = pidAvailabilityData;
                // PIDAvailabilityChanged fires on every status answer, even when the bits are the
                // same as before.
                FirePIDAvailabilityChanged();
                nextVarIndex += PIDAvailability.BytesCount;

                // Letters and digits are kept and every other byte becomes '_'. For example, the
                // bytes 'W', '0', 0x20 read as "W0_".
                vin = "";
                for(int i = 0; i <vinLength; i++)
                {
                    vin = vin + ConvertByteToChar(answer[nextVarIndex]);
                    nextVarIndex ++;
                }
                engineNumber = "";
                for(int i = 0; i <engineNumberLength; i++)
                {
                    engineNumber = engineNumber + ConvertByteToChar(answer[nextVarIndex]);
                    nextVarIndex ++;
                }
                serialNumber = "";
                for(int i = 0; i < serialNumberLength; i++)
                {
                    // Each serial byte becomes two uppercase hex digits, so 5 bytes give 10
                    // characters; for example, 0x0A then 0x1B begin the string as "0A1B".
                    serialNumber = serialNumber + answer[nextVarIndex].ToString("X2");
                    nextVarIndex ++;
                }

                // Fired once per parsed answer, before any repeat is scheduled.
                FireStatusReceived();

                // When the motorcycle key is turned on but the engine is not started, packets of CAN
                // are not received and the board always responds with this variable false. In this case, the last response 
                // will have never indicated that the ECU was not connected. To solve this problem we repeat this command
                // until we get that the board is connected to the ECU
                if(!isConnectedWithEcu)
                {
                    Thread.Sleep(RepeatAskingForBoardStatusIfEcuNotConnectedMs);
                    // This repeats every 1500 ms for as long as the board reports no ECU. Each
                    // repeat runs on a new background thread and this one ends, so the stack does
                    // not grow. It ends when the ECU flag comes back true or when the status
                    // command gets no answer, which disconnects.
                    AskForBoardStatus();
                }
            }
        }

        private void FireStatusReceived()
        {
            if(StatusReceived != null)
                StatusReceived();
        }

        private void FirePIDAvailabilityChanged()
        {
            if(PIDAvailabilityChanged != null)
                PIDAvailabilityChanged();
        }

		/// <summary>
		/// Returns the raw engine answer with the ECU flag still present as its last byte. It uses
		/// a plain send, so a missing answer returns null without disconnecting. StatusReceived
		/// fires only when the ECU flag differs from the stored one.
		/// </summary>
		public byte[] AskForEngineStatus()
        {
            // Send the command and receive the status data
            // - Engine status values
            // - IsConnectedWithEcu 1 byte
            int logLength = BoardProgram.EngineStatusValuesAndEngineLogValueLength + 1;
            byte[] answer = SendCommand("S#", logLength);
            if(answer == null)
                return null;
            // For example, if the engine block were 20 bytes, the answer would be 21 bytes and the
            // flag would sit at index 20.
            int isConnectedWithEcuIndex = logLength - 1;
            bool isConnectedWithEcu = BitConverter.ToBoolean(answer, isConnectedWithEcuIndex);
            if(this.isConnectedWithEcu != isConnectedWithEcu)
            {
                this.isConnectedWithEcu = isConnectedWithEcu;
                FireStatusReceived();
            }

            return answer;
        }

        /// <summary>
        /// Plain sends return null when no answer comes and leave the connection alone; callers
        /// treat null as failure.
        /// </summary>
        private byte[] SendCommand(string command, int expectedAnswerLength)
        {
            return connector.SendAndReceiveData(Encoding.ASCII.GetBytes(command), expectedAnswerLength);
        }

        private byte[] SendCommand(byte[] command, int expectedAnswerLength)
        {
            return connector.SendAndReceiveData(command, expectedAnswerLength);
        }

        /// <summary>
        /// The crucial variants behave the same but disconnect when no answer comes. The overloads
        /// that take a timeout pass it straight to the connector.
        /// </summary>
        private byte[] SendCrucialCommand(string command, int expectedAnswerLength)
        {
            byte[] answer = SendCommand(command, expectedAnswerLength);
            if(answer == null)
                BoardDidNotRespondCrucialCommand();

            return answer;
        }

        private byte[] SendCrucialCommand(string command, int expectedAnswerLength, int timeout)
        {
            byte[] answer = connector.SendAndReceiveData(Encoding.ASCII.GetBytes(command), expectedAnswerLength, timeout);
            if(answer == null)
                BoardDidNotRespondCrucialCommand();

            return answer;
        }

        private byte[] SendCrucialCommand(byte[] command, int expectedAnswerLength)
        {
            byte[] answer = connector.SendAndReceiveData(command, expectedAnswerLength);
            if(answer == null)
                BoardDidNotRespondCrucialCommand();

            return answer;
        }

        private byte[] SendCrucialCommand(byte[] command, int expectedAnswerLength, int timeout)
        {
            byte[] answer = connector.SendAndReceiveData(command, expectedAnswerLength, timeout);
            if(answer == null)
                BoardDidNotRespondCrucialCommand();

            return answer;
        }

        private byte[] CreateStartLogCommand(char commandLetter)
        {
            byte[] command;
            // commands: start logging
            // length: 10
            // first byte command letter
            // next 8 bytes: current date time in ticks
            // end character
            int startLogDataLength = 8;
            // Builds 10 bytes: the letter, the local time as DateTime ticks in the platform's byte
            // order, then '#'. For example, 'L' gives 'L', eight tick bytes and '#'.
            command = new byte[1 + startLogDataLength + 1];
            command[0] = (byte)commandLetter;
            Array.Copy(BitConverter.GetBytes(DateTime.Now.Ticks), 0, command, 1, startLogDataLength);
            command[1 + startLogDataLength] = (byte)'#';

            return command;
        }

        private bool SendStartLogCommand(char commandLetter)
        {
            // Success needs a one-byte answer equal to StartLogResult.Success. A missing answer
            // also disconnects, and either failure raises ErrorStartLog.
            byte[] answer = SendCrucialCommand(CreateStartLogCommand(commandLetter), 1);
            if(answer != null  && answer[0] == (byte)StartLogResult.Success)
               return true;

            FireErrorOccurred(ErrorStartLog);
            return false;
        }

        private bool SendStopLogCommand()
        {
            // 'P#' stops whatever is logging. A missing answer disconnects, and any failure raises
            // ErrorStopLog.
            byte[] answer = SendCrucialCommand("P#", 1);
            if(answer != null && answer[0] == (byte)StopLogResult.Success)
                return true;

            FireErrorOccurred(ErrorStopLog);
            return false;
        }

        // Connect
        public void Connect()
        {
            // While already connected but without an ECU, a call instead polls engine status once,
            // which can flip the ECU flag and raise StatusReceived.
            if(!isConnected)
            {
                // Connecting fires before the user check, so it also fires when sign-in is missing
                // and no connection follows.
                if(Connecting != null)
                    Connecting();
                
                // A locally known Authorized role connects at once. Otherwise the server is asked, and
                // the callback decides.
                if(userManager.IsUserSignedInElseRequire())
                    if(userManager.UserIsInRole(RoleName.Authorized))
                        ConnectVerifyRoleWithServerCallback(true, false);
                    else
                        userManager.VerifyRoleWithServer(RoleName.Authorized, ConnectVerifyRoleWithServerCallback);
            }
            else if(!isConnectedWithEcu)
                AskForEngineStatus();
        }

        /// <summary>
        /// A confirmed role, found locally or by the server, opens the hardware connection. A
        /// refusal raises NotAuthorized and leaves the board disconnected.
        /// </summary>
        private void ConnectVerifyRoleWithServerCallback(bool inRole, bool verifiedWithServer)
        {
            if(inRole)
                connector.Connect();
            else
                FireNotAuthorized(verifiedWithServer);
        }

        private void FireNotAuthorized(bool verifiedWithServer)
        {
            if(NotAuthorized != null)
                NotAuthorized(verifiedWithServer);
        }

        // Disconnect
        public void Disconnect()
        {
            // Disconnecting fires before the connector is told, and only while connected.
            if(isConnected)
            {
                if(Disconnecting != null)
                    Disconnecting();
                connector.Disconnect();
            }
        }
        // Commands
        // StartStopCANMessagesLogging
        public void StartStopCANMessagesLogging()
        {
            // Only this CAN variant is refused in dealer mode; the 'A' and 'B' variants below
            // start without that check.
            if(CheckDealerMode())
                return;

            StartStopCANLogging('M');
        }
        // StartStopCANAll250Logging
        public void StartStopCANAll250Logging()
        {
            StartStopCANLogging('A');
        }
        // StartStopCANAll500Logging
        public void StartStopCANAll500Logging()
        {
            StartStopCANLogging('B');
        }
        // StartStopCANLogging base method
        private void StartStopCANLogging(char logCommandLetter)
        {
            // One call toggles: with CAN logging active it stops whatever is logging, whichever
            // letter was passed.
            if(!isLoggingCAN)
                StartCANLogging(logCommandLetter);
            else
                StopLogging();
        }

        private void StartCANLogging(char logCommandLetter)
        {
            if(SendStartLogCommand(logCommandLetter))
                IsLoggingCAN = true;
        }
        // StartStopEngineLogging
        public void StartStopEngineLogging()
        {
            // If either kind of logging is running, this call stops it; the dealer mode check
            // applies only to starting.
            if(isLoggingEngine || isLoggingCAN)
                StopLogging();
            else
                StartEngineLogging();
        }

        // StartEngineLogging
        private void StartEngineLogging()
        {
            if(CheckDealerMode())
                return;

            if(SendStartLogCommand('L'))
                IsLoggingEngine = true;
        }
        // StopLogging
        private void StopLogging()
        {
            if(isLoggingEngine || isLoggingCAN)
            {
                if(SendStopLogCommand())
                {
                    // After a successful stop, the engine flag is cleared first, and the CAN flag
                    // only when engine logging was off. A failed stop leaves both flags as they
                    // were.
                    if(isLoggingEngine)
                        IsLoggingEngine = false;
                    else if(isLoggingCAN)
                        IsLoggingCAN = false;
                }
            }
        }
        // DataSpeed
        public LogSpeedType DataSpeed
        {
            // Derived from the stored fast-speed flag, which the status answer and ChangeScanSpeed
            // update.
            get
            {
                if(fastScanSpeed)
                    return LogSpeedType.Fast;
                else
                    return LogSpeedType.Normal;
            }
        }
        // AskForLogsCount
        public bool AskForLogsCount(ref int logsCount)
        {
            // One-byte count, so 0–255 logs. The ref argument is left unchanged on failure.
            byte[] answer = SendCrucialCommand("C#", 1);
            if(answer != null)
            {
                logsCount = answer[0];
                return true;
            }
            else
                return false;
        }
        // AskForLogHeader
        public bool AskForLogHeader(Log log)
        {
            byte[] answer = SendCrucialCommand("H#", BoardProgram.LogHeaderSize);
            if(answer != null)
            {
                // Byte 0 is skipped. The id is at 1, the type at 2 and the speed flag at 3,
                // followed by the VIN at 4–15, the engine number at 16–23, the serial at 24–28 and
                // the ticks at 29–36.
                int nextVarIndex = 1;
                log.BoardLogId = answer[nextVarIndex];
                nextVarIndex++;

                BoardLogType boardLogType = (BoardLogType)answer[nextVarIndex];
                nextVarIndex++;
                // The 250 variants map to Siemens and the 500 variants to Bosch. A type value
                // outside the six cases leaves Type, DataVersionType and EcuType as the Log
                // already had them.
                switch(boardLogType)
                {
                    case BoardLogType.EngineValues250:
                        log.Type = LogType.Engine;
                        log.DataVersionType = BoardProgram.EngineLogDataVersionType;
                        log.EcuType = LogEcuType.Siemens;
                        break;

                    case BoardLogType.EngineValues500:
                        log.Type = LogType.Engine;
                        log.DataVersionType = BoardProgram.EngineLogDataVersionType;
                        log.EcuType = LogEcuType.Bosch;
                        break;

                    case BoardLogType.AllCAN250:
                        log.Type = LogType.AllCAN;
                        log.DataVersionType = LogDataVersionType.CANbytes;
                        log.EcuType = LogEcuType.Siemens;
                        break;

                    case BoardLogType.AllCAN500:
                        log.Type = LogType.AllCAN;
                        log.DataVersionType = LogDataVersionType.CANbytes;
                        log.EcuType = LogEcuType.Bosch;
                        break;

                    case BoardLogType.CANMessages250:
                        log.Type = LogType.CAN;
                        log.DataVersionType = LogDataVersionType.CANbytes;
                        log.EcuType = LogEcuType.Siemens;
                        break;

                    case BoardLogType.CANMessages500:
                        log.Type = LogType.CAN;
                        log.DataVersionType = LogDataVersionType.CANbytes;
                        log.EcuType = LogEcuType.Bosch;
                        break;
                }

                bool fastSpeed = BitConverter.ToBoolean(answer, nextVarIndex);
                if(fastSpeed)
                    log.SpeedType = LogSpeedType.Fast;
                else
                    log.SpeedType = LogSpeedType.Normal;
                nextVarIndex++;
                
                log.Vin = "";
                for(int i = 0; i < vinLength; i++)
                {
                    log.Vin = log.Vin + ConvertByteToChar(answer[nextVarIndex]);
                    nextVarIndex++;
                }

                log.EngineNumber = "";
                for(int i = 0; i < engineNumberLength; i++)
                {
                    log.EngineNumber = log.EngineNumber + ConvertByteToChar(answer[nextVarIndex]);
                    nextVarIndex++;
                }

                log.SerialNumber = "";
                for(int i = 0; i < serialNumberLength; i++)
                {
                    log.SerialNumber += answer[nextVarIndex].ToString("X2");
                    nextVarIndex++;
                }

                // Eight bytes read in the platform's byte order, the same order in which
                // CreateStartLogCommand writes ticks.
                log.Ticks = BitConverter.ToInt64(answer, nextVarIndex);
                nextVarIndex += 8;

                nextVarIndex = answer.Length - 4;
                // The packet count comes from the fourth- and third-last bytes, low byte first;
                // for example, 0x34 then 0x12 give 0x1234 = 4660.
                log.ValuePacketsCount = (answer[nextVarIndex + 1] << 8) + answer[nextVarIndex];
                log.Location = LogLocation.OnBoard;
                log.UploadedToServer = false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// (char)data maps each byte to the code point of the same value, so some bytes above 127
        /// also pass as letters; every other byte, spaces included, becomes '_'.
        /// </summary>
        private char ConvertByteToChar(byte data)
        {
            // Check for not printable ASCII chars
            if(Char.IsLetterOrDigit((char)data))
                return (char)data;

            return '_';
        }
        // AskToDeleteLog
        public bool AskToDeleteLog(byte logId)
        {
            // Three-byte command: 'D', the log id, then '#'. Only a success byte counts, and no
            // answer disconnects.
            byte[] command = { (byte)'D', logId, (byte)'#'};
            byte[] result = SendCrucialCommand(command, 1);
            if(result != null && result[0] == (byte)DeleteLogResult.Success)
                return true;

            return false;
        }
        // AskToInitializeLogTransfer
        public bool AskToInitializeLogTransfer(byte logId)
        {
            // Uses 'G' in the same three-byte shape as the delete command.
            byte[] command = { (byte)'G', logId, (byte)'#'};
            byte[] result = SendCrucialCommand(command, 1);
            if(result != null && result[0] == (byte)LogTransferInitializeResult.Success)
                return true;

            return false;
        }
        // Logs transfer
        public bool AskToGetLogValuesData(ref byte[] data, int expectedBytesCount)
        {
            // Waits with a 5000 timeout instead of the connector's default and disconnects when no
            // data comes. The caller decides how many bytes to expect.
            data = SendCrucialCommand("I#", expectedBytesCount, 5000);
            if(data != null)
                return true;
            else
                return false;
        }
        // Errors
        private void FireErrorOccurred(string errorMessageName)
        {
            if(ErrorOccurred != null)
                ErrorOccurred(errorMessageName);
        }
        // ChangeDealerMode
        public void ChangeDealerMode()
        {
            // The board is asked for the opposite of the stored value, and the stored value flips
            // only on success, which raises DealerModeChanged. No dealer check applies here, so
            // this runs in dealer mode too.
            if(AskToChangeDealerMode(!dealerMode))
                DealerMode = !dealerMode;
            else
                FireErrorOccurred(ChangeDealerModeError);
        }
        // ChangeKeepClearedDTC
        public void ChangeKeepClearedDTC()
        {
            // Same request-then-flip pattern; ExecuteWebCommands calls this as well.
            if(AskToChangeKeepClearedDTC(!keepClearedDTC))
                KeepClearedDTC = !keepClearedDTC;
            else
                FireErrorOccurred(ChangeKeepClearedDTCError);
        }

        /// <summary>
        /// Sleeps on its own thread and then starts another thread for the status request, so the
        /// caller never blocks.
        /// </summary>
        private void AskForBoardStatusWithDelay(int milisecs)
        {
            Thread thread = new Thread(AskForBoardStatusWithDelayThread);
            thread.Start(milisecs);
        }

        private void AskForBoardStatusWithDelayThread(object milisecsObject)
        {
            int milisecs = (int)milisecsObject;
            Thread.Sleep(milisecs);
            AskForBoardStatus();
        }
        // ReadDTCCodes
        public void ReadDTCCodes()
        {
            if(CheckDealerMode())
                return;

            Thread thread = new Thread(ReadDTCCodesThread);
            thread.Start();
        }

        private void ReadDTCCodesThread()
        {           
            // Cleared before the count is requested, so after a failed count the list stays empty.
            dtcCodesList.Clear();

            int dtcCodesCount = 0;
            if(!AskForDTCCodesCount(ref dtcCodesCount))
            {
                FireErrorOccurred(ReadDTCCodesError);
                return;
            }

            // With zero codes no progress events fire, but DTCCodesUpdated still does, reporting
            // an empty list. A failure partway through keeps the codes read so far and skips
            // DTCCodesUpdated.
            if (dtcCodesCount > 0)
            {
                FireProcessingStarted(ReadDTCCodesProgressTitle, ReadDTCCodesProgressMessage, false, dtcCodesCount);

                string dtcCode = "";
                for (int i = 0; i < dtcCodesCount; i++)
                {
                    if (!AskForDTCCode(ref dtcCode))
                    {
                        FireErrorOccurred(ReadDTCCodesError);
                        FireProcessingStopped();
                        return;
                    }

                    dtcCodesList.Add(new DTCCode(dtcCode));

                    // Progress grows by 1 per code, toward the count given as the maximum.
                    FireProcessingProgressed(1);
                }

                FireProcessingStopped();                
            }

            FireDTCCodesUpdated();
        }

        private bool AskForDTCCodesCount(ref int dtcCodesCount)
        {
            byte[] answer = SendCommand("j#", 1);
            if (answer != null)
            {
                // The count is one byte, so at most 255 codes are read.
                dtcCodesCount = answer[0];
                return true;
            }
            else
                return false;
        }

        private bool AskForDTCCode(ref string dtcCode)
        {
            byte[] answer = SendCommand("k#", 2);
            if (answer != null)
            {
                // Two bytes become 'P' plus four hex digits; for example, 0x03 and 0x01 give
                // "P0301".
                dtcCode = "P";
                dtcCode = dtcCode + answer[0].ToString("X2");
                dtcCode = dtcCode + answer[1].ToString("X2");
                return true;
            }
            else
                return false;
        }

        private void FireProcessingStarted(string title, string message, bool indeterminate, int maxProgress)
        {
            if (ProcessingStarted != null)
                ProcessingStarted(title, message, indeterminate, maxProgress);
        }

        private void FireProcessingProgressed(int progress)
        {
            if(ProcessingProgressed != null)
                ProcessingProgressed(progress);
        }

        private void FireProcessingStopped()
        {
            if(ProcessingStopped != null)
                ProcessingStopped();
        }

        private void FireDTCCodesUpdated()
        {
            if(DTCCodesUpdated != null)
                DTCCodesUpdated();
        }
        // ClearDTCCodes
        public void ClearDTCCodes()
        {
            if(CheckDealerMode())
                return;

            // DTCCodesCleared fires on success, but dtcCodesList itself is not emptied here.
            if(AskToClearDTCCodes())
                FireDTCCodesCleared();
            else
                FireErrorOccurred(ClearDTCCodesError);
        }

        private void FireDTCCodesCleared()
        {
            if(DTCCodesCleared != null)
                DTCCodesCleared();
        }

        private bool AskToClearDTCCodes()
        {
            byte[] answer = SendCommand("i#", 1);

            if(answer != null && answer[0] == (byte)ClearDTCResult.Success)
                return true;
            else
                return false;
        }
        // ChangeScanSpeed
        public void ChangeScanSpeed()
        {
            if(CheckDealerMode())
                return;

            // Refused in dealer mode; otherwise the same request-then-flip pattern, raising
            // ScanSpeedChanged on success.
            if(AskToChangeScanSpeed(!fastScanSpeed))
                FastScanSpeed = !fastScanSpeed;
            else
                FireErrorOccurred(ChangeFastScanSpeedError);
        }
        // ChangeJetNozzleTilt
        public void ChangeJetNozzleTilt(JetNozzleTilt jetNozzleTiltUpdated)
        {
            // An equal value returns silently before the dealer check, so no error is raised and
            // nothing is sent.
            if(jetNozzleTilt.IsEqual(jetNozzleTiltUpdated))
                return;

            if(CheckDealerMode())
                return;

            if(AskToChangeJetNozzleTilt(jetNozzleTiltUpdated))
                JetNozzleTilt = jetNozzleTiltUpdated;
            else
                FireErrorOccurred(ChangeJetNozzleTiltError);
        }

        private bool AskToChangeDealerMode(bool dealerMode)
        {
            // Three bytes: the letter, 1 for on or 0 for off, then '#'. The keep-cleared ('l') and
            // scan speed ('E') requests use the same shape.
            byte[] command = {(byte)'F', (byte)(dealerMode ? 1 : 0), (byte)'#'};
            byte[] answer = SendCommand(command, 1);

            if(answer != null && answer[0] == (byte)DealerModeResult.Success)
                return true;
            else
                return false;
        }

        private bool AskToChangeKeepClearedDTC(bool keepClearedDTC)
        {
            byte[] command = {(byte)'l', (byte)(keepClearedDTC ? 1 : 0), (byte)'#'};
            byte[] answer = SendCommand(command, 1);

            if(answer != null && answer[0] == (byte)KeepClearedDTCResult.Success)
                return true;
            else
                return false;
        }
        
        
        // Check dealerMode and notify if neccessary
        private bool CheckDealerMode()
        {
            // Returning true tells callers to stop. The error fires here so no caller has to raise
            // it.
            if(dealerMode)
            {
                FireErrorOccurred(InDealerModeError);
                return true;
            }

            return false;
        }

        private bool AskToChangeScanSpeed(bool useFastSpeed)
        {
            byte[] command = { (byte)'E', (byte)(useFastSpeed ? 1 : 0), (byte)'#'};
            byte[] answer = SendCommand(command, 1);
            if(answer != null && answer[0] == (byte)ChangeScanSpeedResult.Success)
                return true;
            else
                return false;
        }

        private bool AskToChangeJetNozzleTilt(JetNozzleTilt jetNozzleTilt)
        {
            // Four bytes: the set letter, the tilt type, the tilt speed and the end letter, with
            // type and speed each cast to a single byte.
            byte[] command = new byte[4];
            int nextVarIndex = 0;
            command[nextVarIndex] = BoardProgram.SetJetNozzleTiltLetter;
            nextVarIndex++;
            command[nextVarIndex] = (byte)jetNozzleTilt.Type;
            nextVarIndex++;
            command[nextVarIndex] = (byte)jetNozzleTilt.Speed;
            nextVarIndex++;
            command[nextVarIndex] = BoardProgram.EndLetter;

            byte[] answer = SendCommand(command, 1);
            if(answer != null && answer[0] == (byte)JetNozzleTiltResult.Success)
                return true;
            else
                return false;
        }

        private bool AskToChangePIDAvailability(byte[] pidBits)
        {
            // Four bytes hold 'K', the PIDAvailability.BytesCount data bytes and '#'. This fits
            // the two-byte bit set that the status answer carries.
            byte[] command = new byte[4];
            int nextVarIndex = 0;
            command[nextVarIndex] = (byte)'K';
            nextVarIndex++;
            for(int i = 0; i < PIDAvailability.BytesCount; i++)
            {
                command[nextVarIndex] = pidBits[i];
                nextVarIndex++;
            }
            command[nextVarIndex] = (byte)'#';

            byte[] answer = SendCommand(command, 1);
            if(answer != null && answer[0] == (byte)PIDAvailabilityResult.Success)
                return true;
            else
                return false;
        }

        // TransferProgramUpdate
        public void TransferProgramUpdate()
        {
            // Runs on a new thread; the outcome arrives only through ProgramUpdated or
            // ProgramUpdateFailed.
            Thread thread = new Thread(TransferProgramUpdateThread);
            thread.Start();
        }

        private void TransferProgramUpdateThread()
        {
            // The board is told the total length first; a refusal fails the update before any
            // progress events.
            if(!AskToInitializeProgramUpdateTransfer(BoardProgram.Code.Length))
            {
                FireProgramUpdateFailed();
                return;
            }

            FireProcessingStarted(TransferProgramUpdateProgressTitle, TransferProgramUpdateProgressMessage, false, BoardProgram.Code.Length);

            int transferedBytesCount = 0;
            while(transferedBytesCount < BoardProgram.Code.Length)
            {
                // Packets hold at most ProgramUpdateTransferPacketSize bytes. For example, 1000
                // bytes with a 256-byte size go as 256, 256, 256 and 232.
                int bytesToTransferCount = BoardProgram.Code.Length - transferedBytesCount;
                if(bytesToTransferCount > BoardProgram.ProgramUpdateTransferPacketSize)
                    bytesToTransferCount = BoardProgram.ProgramUpdateTransferPacketSize;

                byte[] dataToTransfer = new byte[bytesToTransferCount];
                Array.Copy(BoardProgram.Code, transferedBytesCount, dataToTransfer, 0, bytesToTransferCount);

                // A failed packet stops progress and reports failure. No resume point is kept, so
                // the next TransferProgramUpdate starts again with the initialize command.
                if(!AskToTransferProgramUpdateData(dataToTransfer))
                {
                    FireProcessingStopped();
                    FireProgramUpdateFailed();
                    return;
                }

                // The progress steps add up to Code.Length, the maximum given to
                // ProcessingStarted.
                transferedBytesCount += bytesToTransferCount;

                // This passes the size of the packet just sent, not the running total.
                FireProcessingProgressed(bytesToTransferCount);
            }

            FireProcessingStopped();

            FireProgramUpdated();
        }

        private void FireProgramUpdated()
        {
            if(ProgramUpdated != null)
                ProgramUpdated();
        }

        private void FireProgramUpdateFailed()
        {
            if(ProgramUpdateFailed != null)
                ProgramUpdateFailed();
        }


        private byte[] CreateInitializeProgramUpdateTransferCommand(int programLength)
        {
            byte[] command;
            int initializeProgramUpdateDataLength = 4;
            // Six bytes: 'U', the length as a four-byte int in the platform's byte order, then
            // '#'. For example, 1000 becomes E8 03 00 00 on a little-endian machine.
            command = new byte[1 + initializeProgramUpdateDataLength + 1];
            command[0] = (byte)'U';
            Array.Copy(BitConverter.GetBytes(programLength), 0, command, 1, initializeProgramUpdateDataLength);
            command[1 + initializeProgramUpdateDataLength] = (byte)'#';

            return command;
        }

        private bool AskToInitializeProgramUpdateTransfer(int programLength)
        {
            byte[] command = CreateInitializeProgramUpdateTransferCommand(programLength);
            byte[] answer = SendCrucialCommand(command, 1);
            if(answer != null && answer[0] == (byte)InitializeProgramUpdateTransferResult.Success)
               return true;

            return false;
        }
        
        private bool AskToTransferProgramUpdateData(byte[] dataToTransfer)
        {
            // Packets are sent raw, with no command letter or '#', and each waits with a 5000
            // timeout; a missing answer disconnects.
            byte[] answer = SendCrucialCommand(dataToTransfer, 1, 5000);

            if(answer != null && answer[0] == (byte)ProgramUpdateTransferResult.Success)
               return true;

            return false;
        }
        #endregion
    }
}
