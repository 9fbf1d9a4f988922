/*
 * Holds fixed settings for the board program as static properties, all assigned once in the static
 * constructor before any of them can be read, and loads the program's code bytes lazily through a
 * shared data repository on first request.
 */
namespace LanraRio
{
	public class BoardProgram
	{
		static BoardProgram()
		{
			Number = new ProgramNumber(0, 84);
			BoardStatusValuesLength = 36;
			EngineLogDataVersionType = CyraNor.LogDataVersionType.StatusBytesFormat_9;
			NormalScanSpeedValuesPerSecond = 10;
			FastScanSpeedValuesPerSecond = 20;
			LogHeaderSize = 42;
			LogValuesCountTransferPacketSize = 2000;
			ProgramUpdateTransferPacketSize = 3000;
			SetJetNozzleTiltLetter = (byte)'J';
			EndLetter = (byte)'#';
			
			// The two packet lengths are derived last because the engine length reads
			// EngineLogDataVersionType, which must already be assigned above.
			MessageCANLength = CyraNor.LogDataVersion.GetValuePacketSize(CyraNor.LogDataVersionType.CANbytes);
			EngineStatusValuesAndEngineLogValueLength = CyraNor.LogDataVersion.GetValuePacketSize(EngineLogDataVersionType);
		}
		
		/// <summary>
		/// Must be assigned before Code is first read, since that first read calls it.
		/// </summary>
		public static IDataRepository DataRepository { get; set; }
		
		/// <summary>
		/// Cached after the first fetch; a null result is fetched again on the next read.
		/// </summary>
		private static byte[] code;
		public static byte[] Code
		{
			get
			{
				if (code == null)
				{
					code = DataRepository.GetRequiredBoardProgramCode();
				}
				return code;
			}
		}
		
		public static ProgramNumber Number { get; private set; }
		public static int BoardStatusValuesLength { get; private set; }
		public static int EngineStatusValuesAndEngineLogValueLength { get; private set; }
		public static CyraNor.LogDataVersionType EngineLogDataVersionType { get; private set; }
		public static int LogHeaderSize { get; private set; }
		public static int LogValuesCountTransferPacketSize { get; private set; }
		public static int MessageCANLength { get; private set; }
		public static int NormalScanSpeedValuesPerSecond { get; private set; }
		public static int FastScanSpeedValuesPerSecond { get; private set; }
		public static int ProgramUpdateTransferPacketSize { get; private set; }
		public static byte SetJetNozzleTiltLetter { get; private set; }
		public static byte EndLetter { get; private set; }
	}
}
