/*
 * Adds board-side fields and a creation time kept as ticks to the log base type, and turns the
 * header fields into newline-separated text and back. SerializedLogHeader and DeserializeLogHeader
 * must keep the same field order, since the text is stored as a header file and LogsCollection
 * rebuilds logs from it.
 */
using System;

namespace LanraRio
{
	public class Log: CyraNor.LogBase
	{
		// Board related
		public byte BoardLogId { get; set; }
		public LogLocation Location { get; set; }
		public bool UploadedToServer { get; set; }
		
		public long Ticks { get; set; }
		
		public override string Id
		{
			// Engine number "AB12" with ticks 5000 gives "AB12_5000"; two logs with equal engine
			// number and ticks share an Id.
			get { return EngineNumber + "_" + Ticks.ToString(); }
		}
	
		public override DateTime CreationDate
		{
			get { return new DateTime(Ticks); }
		}
	
		public override int SizeBytes
		{
			// Bytes of value data: packet count times the packet size of this log's data version.
			get { return ValuePacketsCount * CyraNor.LogDataVersion.GetValuePacketSize(DataVersionType); }
		}
		
		public override string ToString()
		{
			return String.Format("{0}  {1}  {2}", CreationDate, EngineNumber, TimeLengthFormatted);
		}
		
		public string SerializedLogHeader
		{
			get
			{
				string serializedLogHeader = "";
				serializedLogHeader += Vin + Environment.NewLine;
				serializedLogHeader += EngineNumber + Environment.NewLine;
				serializedLogHeader += SerialNumber + Environment.NewLine;
				serializedLogHeader += Ticks.ToString() + Environment.NewLine;
				serializedLogHeader += ValuePacketsCount.ToString() + Environment.NewLine;
				serializedLogHeader += SpeedType.ToString() + Environment.NewLine;
				serializedLogHeader += EcuType.ToString() + Environment.NewLine;
				serializedLogHeader += Type.ToString() + Environment.NewLine;
				serializedLogHeader += DataVersionType.ToString() + Environment.NewLine;
				serializedLogHeader += UploadedToServer.ToString() + Environment.NewLine;
				// Notes come last because they may contain line breaks; no line break follows them,
				// so reading the header back gives the same notes.
				serializedLogHeader += Notes;
				return serializedLogHeader;
			}
		}
		
		public void DeserializeLogHeader (string serializedLogHeader)
		{
			// StringSplitOptions.None keeps empty entries, so an empty Vin or empty notes does not
			// shift the later fields.
			string[] headerLines = serializedLogHeader.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			
			Vin = headerLines[0];
			EngineNumber = headerLines[1];
			SerialNumber = headerLines[2];
			// Parse throws on a malformed line, so one bad header file stops the whole load.
			Ticks = Int64.Parse(headerLines[3]);
			ValuePacketsCount = Int32.Parse(headerLines[4]);
			SpeedType = (CyraNor.LogSpeedType)Enum.Parse(typeof(CyraNor.LogSpeedType), headerLines[5]);
			EcuType = (CyraNor.LogEcuType)Enum.Parse(typeof(CyraNor.LogEcuType), headerLines[6]);
			Type = (CyraNor.LogType)Enum.Parse(typeof(CyraNor.LogType), headerLines[7]);
			DataVersionType = (CyraNor.LogDataVersionType)Enum.Parse(typeof(CyraNor.LogDataVersionType), headerLines[8]);
			UploadedToServer = Boolean.Parse(headerLines[9]);
			// Rejoins every line from the eleventh on with line breaks; notes "a", break, "b" come
			// back unchanged, and empty notes leave one empty entry that yields "".
			Notes = "";
			for (int i = 10; i < headerLines.Length; i++)
			{
				Notes += headerLines[i];
				if (i < headerLines.Length - 1)
				{
					Notes += Environment.NewLine;
				}
			}
			// Location and BoardLogId are not in the header, so any log read back from text is
			// marked as on the phone.
			Location = LogLocation.OnMobile;
		}
	}
}
