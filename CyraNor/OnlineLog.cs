/*
 * Represents one stored log record: raw byte data together with the data-format version and ECU
 * type needed to decode it. The integer Key properties expose the two enums for storage, and
 * GetConverterWithData hands everything to a StatusValuesConverter and decodes the first line.
 */
using System;

namespace CyraNor
{
    public class OnlineLog
    {
        private int onlineLogId;
        private LogDataVersionType dataVersion;
        private LogEcuType ecuType;
        private byte[] data;

        public int OnlineLogId
        {
            get { return onlineLogId; }
            set { onlineLogId = value; }
        }
        public LogDataVersionType DataVersion
        {
            get { return dataVersion; }
            set { dataVersion = value; }
        }
        public LogEcuType EcuType
        {
            get { return ecuType; }
            set { ecuType = value; }
        }
        public Byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public int DataVersionTypeKey
        {
            get { return (int)DataVersion; }
            set { this.DataVersion = (LogDataVersionType)value; }
        }
        public int EcuTypeKey
        {
            get { return (int)EcuType; }
            set { this.EcuType = (LogEcuType)value; }
        }
    
        public OnlineLog()
        {
        }

        public void Update(OnlineLog updatedOnlineLog)
        {
            this.DataVersion = updatedOnlineLog.DataVersion;
            this.EcuType = updatedOnlineLog.EcuType;
            // Copies the array reference, so both logs then share the same byte array.
            this.Data = updatedOnlineLog.Data;
        }

        public StatusValuesConverter GetConverterWithData(UserConfiguration configuration)
        {
            StatusValuesConverter converter = new StatusValuesConverter();
            converter.EcuType = EcuType;
            converter.DataVersionType = DataVersion;
            converter.UserConfiguration = configuration;
            // The converter's EcuType, DataVersionType and configuration are set before decoding
            // starts; only the first line is converted, and the caller can keep calling
            // ConvertSingleLine for more.
            converter.InitializeConversion(Data);
            converter.ConvertSingleLine();
            return converter;
        }

        public override string ToString()
        {
            // Shows '-' as the length when Data is null.
            return this.DataVersion.ToString() + " " + EcuType + " " + (Data != null ? Data.Length.ToString() : "-");
        }
    }
}
