/*
 * Polls a board for engine status on a timer and decodes each reply into the engine values
 * collection through a status converter, raising Updated afterwards. Board events drive the
 * polling: a status report while connected to the ECU starts it, and a disconnect or a switch into
 * dealer mode stops it. Scan speed changes, the configuration and the Values collection are all
 * passed on to the converter. The last raw reply is kept under its own lock for
 * GetEngineValuesAnswer.
 */
using System;
using CyraNor;
using System.Timers;

namespace LanraRio
{
	public class EngineStatusInquirer
	{
		System.Timers.Timer timer;
		
		Configuration configuration;
		public Configuration Configuration
		{
			set
			{
				configuration = value;
				// The converter gets the configuration now, and again on each Changed event
				// through the handler below.
				configuration.Changed += HandleConfiguartionChanged;
				
				statusValuesConverter.UserConfiguration = configuration;
			}
		}
		
		void HandleConfiguartionChanged ()
		{
			statusValuesConverter.UserConfiguration = configuration;
		}
		
		Board board;
		public Board Board
		{
			set {
				board = value;
				board.ScanSpeedChanged += HandleBoardScanSpeedChanged;
				board.StatusReceived += HandleBoardStatusReceived;
				board.Disconnected += HandleBoardDisconnected;
				board.DealerModeChanged += HandleBoardDealerModeChanged;
			}
		}
		
		void HandleBoardDealerModeChanged ()
		{
			if (board.DealerMode)
			{
				Stop ();
			}
		}
		
		void HandleBoardDisconnected ()
		{
			Stop ();
		}
		
		void HandleBoardStatusReceived ()
		{
			// Every status report while connected calls Start again, which reloads ECU type, data
			// version and speed and reopens canAsk.
			if (board.IsConnectedWithEcu)
			{
				Start ();
			}
		}
		
		void HandleBoardScanSpeedChanged ()
		{
			statusValuesConverter.Speed = board.DataSpeed;
		}
		
		public int Interval
		{
			set {
				// Milliseconds, as System.Timers.Timer uses them.
				timer.Interval = value;
			}
		}
		
		public EngineValuesCollection Values
		{
			get {
				return engineValuesCollection;
			}
			set {
				engineValuesCollection = value;
				statusValuesConverter.StatusValues = value;
			}
		}

		/// <summary>
		/// canAsk stays false until Start, so a tick before that does nothing.
		/// </summary>
		bool canAsk = false;
		
		byte[] engineValuesAnswer;
		object engineValuesAnswerLocker = new object();
		
		EngineValuesCollection engineValuesCollection;
		
		CyraNor.StatusValuesConverter statusValuesConverter;

		public EngineStatusInquirer()
		{
			statusValuesConverter = new StatusValuesConverter();
			
			timer = new Timer();
			// The timer stays off until Start enables it.
			timer.Enabled = false;
			timer.Elapsed += HandleTimerElapsed; 
		}
		
		void HandleTimerElapsed (object sender, ElapsedEventArgs e)
		{
			// Skips a tick while the previous board request is still running, so slow replies do
			// not pile up overlapping requests. Check and set happen under one lock.
			lock (this)
			{
				if (!canAsk)
				{
					return;
				}
				canAsk = false;
			}
			
			// The lock guards only the reply buffer; GetEngineValuesAnswer waits here until the
			// reply is stored. This tick decodes its own reply, whatever a later tick stores.
			byte[] answer;
			lock (engineValuesAnswerLocker) {
				answer = engineValuesAnswer = board.AskForEngineStatus ();
			}
			
			// Reopens polling once the request returns, whether or not it returned data.
			canAsk = true;
			
			// A null reply is not decoded and does not raise Updated.
			if (answer != null)
			{
				try
				{
					// Conversion errors are caught, and Updated still fires, so listeners may see
					// values left from an earlier tick.
					statusValuesConverter.InitializeConversion (answer);
					statusValuesConverter.ConvertSingleLine ();
				}
				catch
				{
				}
			
				if (Updated != null)
				{
					// Raised on the timer's thread-pool thread, not the caller's.
					Updated ();
				}
			}
		}
		
		void Start ()
		{
			statusValuesConverter.EcuType = board.EcuType;
			statusValuesConverter.DataVersionType = BoardProgram.EngineLogDataVersionType;
			statusValuesConverter.Speed = board.DataSpeed;
			canAsk = true;
			timer.Enabled = true;
		}
		
		void Stop ()
		{
			timer.Enabled = false;
		}
		
		/// <summary>
		/// Returns null before the first reply. While a request is running, it waits on the lock
		/// and then returns that request's reply.
		/// </summary>
		public byte[] GetEngineValuesAnswer ()
		{
			byte[] result;
			
			lock (engineValuesAnswerLocker) {
				result = engineValuesAnswer;
			}

			return result;
		}
		
		public event Action Updated;
	}
}
