// The LanraRio server stand-in: an uploaded log, CyraNor's LogBase plus the fields and keys the proxy's Log adds.
using System;
using CyraNor;

namespace LanraRioServer
{
    public class Log : LogBase
    {
        public int LogId { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public DateTime UploadDate { get; set; }

        // The client sends the enums at their defaults and the real values in the keys, which come later.
        public int TypeKey
        {
            get { return (int)Type; }
            set { Type = (LogType)value; }
        }
        public int DataVersionTypeKey
        {
            get { return (int)DataVersionType; }
            set { DataVersionType = (LogDataVersionType)value; }
        }
        public int EcuTypeKey
        {
            get { return (int)EcuType; }
            set { EcuType = (LogEcuType)value; }
        }
        public int SpeedTypeKey
        {
            get { return (int)SpeedType; }
            set { SpeedType = (LogSpeedType)value; }
        }

        public override string Id
        {
            get { return LogId.ToString(); }
        }

        public override int SizeBytes
        {
            get { return ValuesDataLenght; }
        }
    }
}
