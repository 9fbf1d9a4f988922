/*
 * Base class for a stored log record. Subclasses supply the identifier and the byte size; the base
 * class adds metadata, display strings and export file names. The raw ValuesData bytes are decoded
 * through a StatusValuesConverter configured with the log's data version, ECU and speed. That
 * converter feeds CSV export of the whole log and single-value DataTable calculations.
 * GetStatusValuesConverter differs from the other paths because it releases the raw bytes
 * afterwards.
 */
using System;
using System.Linq;
using System.Text;

namespace CyraNor
{
    public abstract class LogBase
    {
		#region abstract

		/// <summary>
		/// Forms the last part of FileName and CsvFileName and the middle part of
		/// GetTableCsvFileName.
		/// </summary>
		public abstract String Id { get; }

		public abstract Int32 SizeBytes { get; }

		#endregion

		#region stored

		public virtual LogType Type { get; set; }

        public virtual LogDataVersionType DataVersionType { get; set; }

        public virtual LogEcuType EcuType { get; set; }

        public virtual LogSpeedType SpeedType { get; set; }

        public virtual String Notes { get; set; }
        
        public virtual String Vin { get; set; }
        
        public virtual String EngineNumber { get; set; }
        
        public virtual String SerialNumber { get; set; }

        public virtual DateTime CreationDate { get; set; }

        public virtual Byte[] ValuesData { get; set; }

        public Int32 SizeKiloBytes
        {
            get
            {
                // Rounds up to whole kilobytes, so 1 byte gives 1, 1500 bytes give 2 and 0 bytes
                // give 0.
                return (Int32)Math.Ceiling(SizeBytes / 1024d);
            }
        }

        public String SizeKiloBytesFormatted
        {
            get
            {
                return SizeKiloBytes.ToString() + @"kB";
            }
        }

        public String CreationDateFormatted
        {
            get
            {
                return CreationDate.ToString(@"dd.MM.yyyy HH:mm");
            }
        }

        #endregion

        #region calculated
        
        public virtual Int32 ValuePacketsCount { get; set; }
        
        public TimeSpan TimeLength
        {
            get
            {
                // Divides the packet count by the packets-per-second rate for this data version
                // and speed. The Int32 cast then truncates the result to whole seconds.
                return new TimeSpan(0, 0, (Int32)(ValuePacketsCount/LogDataVersion.GetValuePacketsCountPerSecond(DataVersionType, SpeedType)));
            }
        }

        public String TimeLengthFormatted
        {
            get
            {
                if (Type == LogType.Engine)
                {
                    TimeSpan timeLength = TimeLength;
                    // Whole days are counted in the hours, e.g. 25 hours shows as 25h.
                    return String.Format(@"{0}h:{1}m:{2}s", ((int)timeLength.TotalHours).ToString(@"00"), timeLength.Minutes.ToString(@"00"), timeLength.Seconds.ToString(@"00"));
                }
                else
                {
                    return @"-";
                }
            }
        }

        public Boolean IsEngineValuesLog
        {
            get
            {
                return Type == LogType.Engine;
            }
        }
		
		public Boolean IsCANMessagesLog
        {
            get
            {
                // Both the CAN and AllCAN log types count as CAN message logs.
                return Type == LogType.CAN || Type == LogType.AllCAN;
            }
        }
        
        /// <summary>
        /// Unlike GetInitializedDataConverter, this path sets no UserConfiguration on the converter
        /// and nulls ValuesData after decoding. Afterwards ContainsData is false, ValuesDataLenght
        /// is 0, and the CSV and DataTable methods would receive null data.
        /// </summary>
        public StatusValuesConverter GetStatusValuesConverter()
        {
            StatusValuesConverter statusValuesConverter = new StatusValuesConverter();
            statusValuesConverter.DataVersionType = DataVersionType;
            statusValuesConverter.EcuType = EcuType;
            statusValuesConverter.Speed = SpeedType;
            statusValuesConverter.InitializeConversion(ValuesData);
            ValuesData = null; // Free the memory space
            return statusValuesConverter;
        }

        public Int32 ValuesDataLenght
        {
            get
            {
                if (ValuesData == null)
                    return 0;
                return ValuesData.Length;
            }
        }

        public String ValuesDataPreview
        {
            get
            {
                if (ValuesData == null)
                    return "";
                // Shows at most the first 20 bytes as two-digit uppercase hex separated by spaces.
                // For example, the bytes 0x0A and 0xFF give "0A FF".
                return String.Join(" ", ValuesData.Take(Math.Min(ValuesData.Length, 20)).ToList().ConvertAll(b => b.ToString("X2")));
            }
        }

        public String TypeFormatted
        {
            get
            {
                return Type.ToString();
            }
        }

        public String EcuTypeFormatted
        {
            get
            {
                return EcuType.ToString();
            }
        }

        public String FileName
        {
            get
            {
                // Gives serial_type_id.bin. The CSV name below differs only in its extension.
                return String.Format(@"{0}_{1}_{2}.bin", SerialNumber, TypeFormatted, Id);
            }
        }

        public String CsvFileName
        {
            get
            {
                return String.Format(@"{0}_{1}_{2}.csv", SerialNumber, TypeFormatted, Id);
            }
        }
        
        public String GetTableCsvFileName(StatusValueType statusValueType)
        {
            // Puts the identifier before the value type, whose name is uppercased. For example,
            // StatusValueType.Afr produces "{serial}_{id}_AFR.csv".
            return String.Format(@"{0}_{1}_{2}.csv", SerialNumber, Id, statusValueType.ToString().ToUpper());
        }
        
        /// <summary>
        /// Builds a new converter from ValuesData on every call and leaves ValuesData in place, so
        /// repeated exports work. User settings are applied to the status values before conversion
        /// so the CSV uses the user's units and formatting.
        /// </summary>
        public Byte[] GetCsvData(UserConfiguration userConfiguration)
        {
            CsvConverter csvConverter = new CsvConverter();
            StatusValuesConverter statusValuesConverter = GetInitializedDataConverter(userConfiguration);
            statusValuesConverter.StatusValues.SetUserConfiguration(userConfiguration);
            csvConverter.Convert(statusValuesConverter);
            return csvConverter.ConvertedLinesAsBytes;
        }
        
        public Byte[] GetTableCsvData(StatusValueType statusValueType, UserConfiguration userConfiguration)
        {
            CsvConverter csvConverter = new CsvConverter();
            DataTable dataTable = GetDataTable(statusValueType, userConfiguration);
            dataTable.SetUserConfiguration(userConfiguration);
            csvConverter.Convert(dataTable);
            return csvConverter.ConvertedLinesAsBytes;
        }

        /// <summary>
        /// The table is first prepared for the chosen value type and then run over a freshly
        /// decoded converter carrying the user's configuration.
        /// </summary>
        public DataTable GetDataTable(StatusValueType statusValueType, UserConfiguration userConfiguration)
        {
            DataTable dataTable = new DataTable();
            dataTable.InitializeCalculation(statusValueType);
            dataTable.Calculate(GetInitializedDataConverter(userConfiguration));
            return dataTable;
        }

        public Boolean IsConvertableToCsv
        {
            get
            {
                // Logs stored as raw CAN bytes are the only ones excluded from CSV conversion.
                return DataVersionType != LogDataVersionType.CANbytes;
            }
        }

        public String SpeedTypeFormatted
        {
            get
            {
                if (Type == LogType.Engine)
                {
                    // Any speed other than Normal is shown as "Fast".
                    return SpeedType == LogSpeedType.Normal ? "Normal" : "Fast";
                }
                else
                {
                    return @"-";
                }
            }
        }

        #endregion

        /// <summary>
        /// Decodes ValuesData without clearing it and attaches the user configuration, which is
        /// what the CSV and table paths depend on.
        /// </summary>
        private StatusValuesConverter GetInitializedDataConverter(UserConfiguration configuration)
        {
            StatusValuesConverter statusValuesConverter = new StatusValuesConverter
			{
				EcuType = EcuType,
				DataVersionType = DataVersionType,
				Speed = SpeedType,
				UserConfiguration = configuration,
			};
            statusValuesConverter.InitializeConversion(ValuesData);
            return statusValuesConverter;
        }

        public Boolean ContainsData
        {
            get
            {
                return ValuesData != null;
            }
        }
    }
}
