/*
 * Keeps a UTC moment as a string and converts it on demand: SetUTCDateTimeToNow writes it,
 * GetUTCDateTime parses it back, and GetLocalDateTime and TimeSpanToNow build on that parse.
 */
using System;

namespace CyraNor
{
    public class DateTimeUTC
    {
        private int dateTimeUTCId;
        private String uTCString;
        public int DateTimeUTCId
        {
            get { return dateTimeUTCId; }
            set { dateTimeUTCId = value; }
        }
        public String UTCString
        {
            get { return uTCString; }
            set { uTCString = value; }
        }
        public DateTimeUTC()
        {            
            UTCString = "";
        }

        public DateTime GetLocalDateTime()
        {
            return GetUTCDateTime().ToLocalTime();
        }

        public DateTime GetUTCDateTime()
        {
            return ConvertStringToDateTime();
        }
        
        public void SetUTCDateTimeToNow()
        {
            DateTime dateTime = DateTime.Now;
            dateTime = dateTime.ToUniversalTime();
            // The string uses the current culture's default format, which is the same format
            // DateTime.Parse reads back.
            UTCString = dateTime.ToString();
        }

        public TimeSpan TimeSpanToNow
        {
            get
            {
                DateTime dateTime = DateTime.Now;
                dateTime = dateTime.ToUniversalTime();
                // Current UTC time minus the stored time, so stored times in the past give
                // positive spans.
                return dateTime.Subtract(GetUTCDateTime());
            }
        }

        /// <summary>
        /// Rebuilds the parsed value with Kind Utc and no sub-second part; any string that fails to
        /// parse yields DateTime.MinValue.
        /// </summary>
        private DateTime ConvertStringToDateTime()
        {
            try
            {
                DateTime result = DateTime.Parse(this.uTCString);
                return new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second, DateTimeKind.Utc);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
    }
}
