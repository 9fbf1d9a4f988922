/*
 * Keeps the in-memory list of logs, merging those read from local header files with those the
 * board lists, and moves log data from board to phone, from phone to server and out to CSV files
 * on background threads. Setting DataRepository loads the local headers; setting Board subscribes
 * to its events, so board logs are refreshed when logging stops or when the first status after
 * idle arrives, and dropped on disconnect. Results reach views only through events, which may fire
 * on worker threads. The list is guarded by its own lock, and a board refresh also holds the lock
 * on the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LanraRio
{
	public class LogsCollection
	{
		public event Action Changed;
		/// <summary>
		/// Passes a string resource id, not display text.
		/// </summary>
		public event Action<string> ErrorOccurred;
		public event Action FileSaved;
	
		#region String Resources Id

		// Board
		private const string ErrorGetFromBoard = "ViewLogErrorGetFromBoard";
		private const string ErrorDeleteFromBoard = "ViewLogErrorDeleteFromBoard";

		private const string GetFromBoardProgressTitle = "ViewLogCommandGetFromBoardProgressTitle";
		private const string GetFromBoardProgressMessage = "ViewLogCommandGetFromBoardProgressMessage";

		// Server
		private const string ErrorUploadToServer = "ViewLogErrorUploadToServer";

		private const string UploadToServerProgressTitle = "ViewLogCommandUploadToServerProgressTitle";
		private const string UploadToServerSendingDataProgressMessage = "ViewLogCommandUploadToServerSendingDataProgressMessage";
		private const string UploadToServerProcessingDataProgressMessage = "ViewLogCommandUploadToServerProcessingDataProgressMessage";
		private const string UploadToServerReceivingDataProgressMessage = "ViewLogCommandUploadToServerReceivingDataProgressMessage";

		// Csv
		private const string ErrorSaveAsCsvFile = "ViewLogCommandSaveAsCsvFileError";
		
		#endregion
		
		private IDataRepository dataRepository;
		private List<Log> logs;
		/// <summary>
		/// Set once board logs are fetched after a status shows no logging, and cleared on
		/// disconnect so the next connection fetches them again.
		/// </summary>
		private bool logsUpdated;

		// Board related
		private Board board;
	
		public IDataRepository DataRepository
		{
			// Replaces the whole list with the logs from local header files, dropping any board
			// logs already listed.
			set 
			{ 
				dataRepository = value;
				GetLogsFromDataRepository();
			}
		}
	
		public Board Board
		{
			// Each assignment subscribes the four handlers to the board given.
			set 
			{ 
				board = value;
				board.LoggingCANStopped += HandleBoardLoggingStopped;
				board.LoggingEngineStopped += HandleBoardLoggingStopped;
				board.StatusReceived += HandleBoardStatusReceived;	
				board.Disconnected += HandleBoardDisconnected;
			}
		}
	
		private void HandleBoardDisconnected ()
		{
			ClearBoardLogs();
		}

		private void HandleBoardStatusReceived ()
		{
			// The refresh thread started here also locks this object, so it begins only after this
			// handler returns and the flag is already set.
			lock(this)
			{
				if (!board.IsLoggingCAN && !board.IsLoggingEngine && !logsUpdated)
				{
					logsUpdated = true;
					UpdateBoardLogs();
				}
			}
		}
	
		/// <summary>
		/// Refreshes each time either kind of logging stops, whatever the flag holds.
		/// </summary>
		private void HandleBoardLoggingStopped ()
		{
			UpdateBoardLogs ();
		}
		
		// Data package related
		public static string IndexKey = "logIndex";

		// Server related
		private Server server;

		public Server Server
		{
			set { server = value; }
		}
		
		private UserManager userManager;

		public UserManager UserManager
		{
			set { userManager = value; }
		}
		
		private Configuration configuration;

		public Configuration Configuration
		{
			set { configuration = value; }
		}
		
		// Move log in progress
		public event Action<string, string, bool, int> MoveLogStarted;
		public event Action<int> MoveLogProgressed;
		public event Action MoveLogStopped;

		public LogsCollection ()
		{
			logs = new List<Log>();
			logsUpdated = false;
		}
	
		private void GetLogsFromDataRepository ()
		{
			// Headers are read from disk before the lock is taken; the list is cleared only once
			// they are all in memory.
			List<string> logHeaders = dataRepository.Files.GetAllLogHeaders();
			lock (logs)
			{
				logs.Clear();
				foreach(string logHeader in logHeaders)
				{
					Log newLog = new Log();
					newLog.DeserializeLogHeader(logHeader);
					logs.Add(newLog);
				}
			}
		}
	
		#region TEST METHODS
		
		/// <summary>
		/// Builds a local log with data bytes 0 to 254 repeating and saves the data file but no
		/// header, so it is gone after the next reload.
		/// </summary>
		public void AddTestLog ()
		{
			Log testLog = new Log();
			
			testLog.Location = LogLocation.OnMobile;
			testLog.EngineNumber = "test1234";
			testLog.Vin = "Vin456789012";
			testLog.SerialNumber = "test1234";
			testLog.ValuePacketsCount = 3600;
			testLog.Ticks = DateTime.Now.AddMinutes(-10).Ticks;
			testLog.EcuType = CyraNor.LogEcuType.Siemens;
			testLog.SpeedType = CyraNor.LogSpeedType.Normal;
			testLog.DataVersionType = CyraNor.LogDataVersionType.StatusBytesFormat_9;
	
			lock (logs)
			{
				logs.Add(testLog);
			}
			
			// SizeBytes depends on ValuePacketsCount and DataVersionType, which must be set first.
			testLog.ValuesData = new byte[testLog.SizeBytes];
			for (int index = 0; index < testLog.SizeBytes; index++)
			{
				testLog.ValuesData[index] = (byte)((index)%255);
			}

			dataRepository.Files.SaveLogData(testLog);
			// Values are dropped from memory after saving; GetLogWithValues reads them back.
			testLog.ValuesData = null;
		}
		
		#endregion
	
		private void ClearBoardLogs ()
		{
			// Clearing the flag lets the first status after reconnecting trigger a fresh board
			// refresh.
			logsUpdated = false;
			RemoveBoardLogs();
			FireChanged();
		}
	
		private void RemoveBoardLogs ()
		{
			lock (logs)
			{
				logs.RemoveAll(l => l.Location == LogLocation.OnBoard);
			}
		}
		
		public List<Log> GetLogs()
		{
			lock (logs)
			{
				// Also reorders the stored list in place, newest first, so positions passed to
				// GetLog(int) refer to this ordering and every thread keeps locking one list.
				List<Log> ordered = logs.OrderByDescending( l => l.CreationDate ).ToList();
				logs.Clear();
				logs.AddRange(ordered);
				return new List<Log>(logs);
			}
		}
		
		/// <summary>
		/// The position refers to the order left by the last GetLogs call; an out-of-range position
		/// throws.
		/// </summary>
		public Log GetLog (int logPosition)
		{
			lock (logs)
			{
				return logs[logPosition];
			}
		}
	
		public Log GetLogWithValues (int logPosition)
		{
			return GetValues(GetLog(logPosition));
		}
	
		/// <summary>
		/// Returns null when no log has that Id.
		/// </summary>
		public Log GetLog (string logId)
		{
			lock (logs)
			{
				return logs.FirstOrDefault(l => l.Id == logId);
			}
		}
	
		public void DeleteLog (int selectedLogIndex)
		{
			Log log = GetLog(selectedLogIndex);
			DeleteLog(log);
			FireChanged();
		}

		/// <summary>
		/// Board logs are deleted by asking the board with BoardLogId; local logs lose both their
		/// header and data files. The list entry is removed in both cases.
		/// </summary>
		private void DeleteLog(Log log)
		{
			if(log.Location == LogLocation.OnBoard)
			{
				if(!board.AskToDeleteLog(log.BoardLogId))
				{
					FireErrorOccurred(ErrorDeleteFromBoard);
				}
			}
			else if (log.Location == LogLocation.OnMobile)
			{
				dataRepository.Files.DeleteLogHeader(log.FileName);
				dataRepository.Files.DeleteLogData(log.FileName);
			}

			lock (logs)
			{
				logs.Remove(log);
			}
		}
		
		/// <summary>
		/// Removes chunks already appended, so a failed transfer leaves no partial data file; its
		/// header has not been written yet.
		/// </summary>
		public void LogTranferredFromBoardError(Log engineLog)
		{
			dataRepository.Files.DeleteLogData(engineLog.FileName);
		}

		private void FireChanged()
		{
			if (Changed != null)
			{
				Changed();
			}
		}
		
		private void FireErrorOccurred(string messageResourceId)
		{
			if (ErrorOccurred != null)
			{
				ErrorOccurred(messageResourceId);
			}
		}

		private void UpdateBoardLogs()
		{
			// A separate thread keeps the board calls from blocking the caller.
			Thread thread = new Thread(new ThreadStart(UpdateBoardLogsThread));
			thread.Start();
		}
		
		/// <summary>
		/// Runs on its own thread. The lock on this collection lets one refresh run at a time, so
		/// board logs are not listed twice; each list change takes the list's own lock.
		/// </summary>
		private void UpdateBoardLogsThread ()
		{
			lock (this)
			{
				RemoveBoardLogs();
	
				try
				{
					int logsCount = 0;
	
					// On failure the method returns, but the finally block still raises Changed,
					// so listeners see the board logs removed.
					if (!board.AskForLogsCount(ref logsCount))
					{
						FireErrorOccurred(ErrorGetFromBoard);
						return;
					}
				
					// Headers are read one by one; a failure partway keeps the logs already added.
					for (int logIndex = 0; logIndex < logsCount; logIndex++)
					{
						Log newLog = new Log();
	
						if (!board.AskForLogHeader(newLog))
						{
							FireErrorOccurred(ErrorGetFromBoard);
							return;
						}
	
						lock (logs)
						{
							logs.Add(newLog);
						}
					}
				}
				finally
				{
					FireChanged();
				}
			}
		}
	
		public void GetLogFromBoard (Log log)
		{
			Thread thread = new Thread(new ParameterizedThreadStart(GetLogFromBoardThread));
			thread.Start(log);
		}
		
		public void UploadLogToServer (Log log)
		{
			Thread thread = new Thread(new ParameterizedThreadStart(UploadLogToServerThread));
			thread.Start(log);
		}
		
		private void GetLogFromBoardThread (object logObject)
		{
			Log log = (Log)logObject;
			
			// Progress maximum is the packet count, and each step reports the packets in one
			// chunk.
			FireMoveLogStarted(GetFromBoardProgressTitle, GetFromBoardProgressMessage, false, log.ValuePacketsCount);
	
			if (!board.AskToInitializeLogTransfer(log.BoardLogId))
			{
				FireMoveLogStopped();
				FireErrorOccurred(ErrorGetFromBoard);
				return;
			}
	
			int packetCount = 0;
			int valuesCountRemaining = 0;
			int valuesCountProcessed = 0;
			byte[] buffer = null;
	
			int valuePacketSize = CyraNor.LogDataVersion.GetValuePacketSize(log.DataVersionType);
			
			// Requests at most LogValuesCountTransferPacketSize packets per round: 4500 packets
			// with a 2000 limit gives requests of 2000, 2000 and 500 packets, each multiplied by
			// the packet size to get bytes.
			while (valuesCountProcessed < log.ValuePacketsCount)
			{
				valuesCountRemaining = log.ValuePacketsCount - valuesCountProcessed;
				
				if (valuesCountRemaining > BoardProgram.LogValuesCountTransferPacketSize)
				{
					valuesCountRemaining = BoardProgram.LogValuesCountTransferPacketSize;
				}
				
				if (!board.AskToGetLogValuesData(ref buffer, valuesCountRemaining * valuePacketSize))
				{
					LogTranferredFromBoardError(log);
					FireMoveLogStopped();
					FireErrorOccurred(ErrorGetFromBoard);
					return;
				}
	
				dataRepository.Files.AppendLogData(log, buffer);
				
				// Progress counts the packets actually received, so a shorter buffer leaves the
				// rest for the next round.
				packetCount = buffer.Length / valuePacketSize;
				valuesCountProcessed += packetCount;
				
				FireMoveLogProgressed(packetCount);
			}
			
			// The header is written only after every chunk is appended, so a local header exists
			// only beside complete data.
			log.Location = LogLocation.OnMobile;	
			dataRepository.Files.SaveLogHeader(log);
	
			FireMoveLogStopped();
			FireChanged();
		}

		public void SaveLogHeader(Log log)
		{
			dataRepository.Files.SaveLogHeader(log);
			FireChanged();
		}
		
		private Log GetValues (Log log)
		{
			// A log with no packets skips the file read and keeps whatever ValuesData already
			// holds.
			if (log.ValuePacketsCount > 0)
			{
				dataRepository.Files.GetLogData(log);
			}
			return log;
		}
		
		public void UploadLogToServerThread (object logObject)
		{
			// Returns without any event when the user is not signed in or no internet is
			// available.
			if (!userManager.IsUserSignedInElseRequire() || 
			    !server.IsInternetAvailableElseRequire())
			{
				return;
			}
			
			Log log = (Log)logObject;
			
			GetValues(log);
			
			// The handler is attached only for this call, so server progress is turned into
			// move-log events just during this upload.
			server.ProgressUpdated += HandleServerProgressUpdated;
			bool result = server.SaveUserLog(userManager.User, log);
			server.ProgressUpdated -= HandleServerProgressUpdated;
	
			log.ValuesData = null;
			
			// Closes the progress display whatever the result.
			FireMoveLogStopped();
			
			if (!result)
			{
				FireErrorOccurred(ErrorUploadToServer);
				return;
			}
			
			// The uploaded flag is persisted in the header file.
			log.UploadedToServer = true;
			dataRepository.Files.SaveLogHeader(log);
			FireChanged();
		}
	
		private void HandleServerProgressUpdated (int processedSize, long totalSize, ProgressState progressState)
		{
			// Sending at 0 of 1000 opens a determinate display, 500 reports progress, and 1000
			// switches to an indeterminate processing display; Retrieving at 0 switches to the
			// receiving display and stops at its total.
			if (progressState == ProgressState.Sending)
			{
				if (processedSize == 0)
				{
					FireMoveLogStarted(UploadToServerProgressTitle, UploadToServerSendingDataProgressMessage, false, (int)totalSize);
				}
				else if (processedSize == totalSize)
				{
					FireMoveLogStopped();
					FireMoveLogStarted(UploadToServerProgressTitle, UploadToServerProcessingDataProgressMessage, true, 0);
				}
				else
				{
					FireMoveLogProgressed(processedSize);
				}
			}
			else if (progressState == ProgressState.Retrieving)
			{
				if (processedSize == 0)
				{
					FireMoveLogStopped();
					FireMoveLogStarted(UploadToServerProgressTitle, UploadToServerReceivingDataProgressMessage, false, (int)totalSize);
				}
				else if (processedSize == totalSize)
				{
					FireMoveLogStopped();
				}
				else
				{
					FireMoveLogProgressed(processedSize);
				}
			}
		}
		
		private void FireMoveLogStarted (string titleName, string messageName, bool indeterminate, int maxProgress)
		{
			if (MoveLogStarted != null)
			{
				MoveLogStarted(titleName, messageName, indeterminate, maxProgress);		
			}
		}
	
		private void FireMoveLogProgressed (int progress)
		{
			if (MoveLogProgressed != null)
			{
				MoveLogProgressed(progress);
			}
		}
		
		private void FireMoveLogStopped ()
		{
			if (MoveLogStopped != null)
			{
				MoveLogStopped();
			}
		}

		public void SaveAsCsvFile (Log log)
		{
			// Any exception during loading, conversion or writing is reported only as the CSV
			// error resource id.
			try
			{
				CyraNor.StatusValuesConverter converter = new CyraNor.StatusValuesConverter();
				
				converter.EcuType = log.EcuType;
				// The log's own data version decides the packet layout.
				converter.DataVersionType = log.DataVersionType;
				converter.Speed = log.SpeedType;
				converter.UserConfiguration = configuration;

				if (log.ValuePacketsCount > 0)
				{
					dataRepository.Files.GetLogData(log);
				}

				converter.InitializeConversion(log.ValuesData);
				converter.StatusValues.SetUserConfiguration(configuration);
				
				CyraNor.CsvConverter csvConverter = new CyraNor.CsvConverter();
			
				csvConverter.Convert(converter);
				
				// Written under the log's CSV file name in the external folder, replacing an
				// existing file of that name.
				dataRepository.Files.SaveExternalLanraRioFile(log.CsvFileName, csvConverter.ConvertedLinesAsBytes);
		
				// Values are cleared only after a successful write.
				log.ValuesData = null;
				
				if (FileSaved != null)
				{
					FileSaved();
				}
			}
			catch
			{
				FireErrorOccurred(ErrorSaveAsCsvFile);
			}
		}
	}
}
