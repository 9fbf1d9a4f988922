/*
 * Holds a position with a UTC last-update stamp, updated either from another Location or from raw
 * coordinates, and counts as displayable when it was last seen within one day.
 */
using System;

namespace CyraNor
{
    public class Location
    {
        public int LocationId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeUTC LastUpdateDateUTC { get; set; }

        public Location()
        {
            LastUpdateDateUTC = new DateTimeUTC();
        }

        public void Update(Location location)
        {
            Latitude = location.Latitude;
            Longitude = location.Longitude;
            // Copied through UTCString, so this object keeps its own DateTimeUTC instance.
            LastUpdateDateUTC.UTCString = location.LastUpdateDateUTC.UTCString;

            DateTime utcDateTime = LastUpdateDateUTC.GetUTCDateTime();
            // A copied stamp later than the current UTC time is replaced by the current time.
            if (utcDateTime.Subtract(DateTime.Now.ToUniversalTime()).TotalMilliseconds>0)
            {
                LastUpdateDateUTC.SetUTCDateTimeToNow();
            }
        }

        public void Update(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            LastUpdateDateUTC.SetUTCDateTimeToNow();
        }

        public TimeSpan LastSeen
        {
            get
            {
                return LastUpdateDateUTC.TimeSpanToNow;
            }
        }

        public bool AvailableForDisplay
        {
            get
            {
                // Inclusive: a location seen exactly one day ago is still displayable.
                if (LastSeen.TotalDays <= 1)
                    return true;
                else
                    return false;
            }
        }

        public override string ToString()
        {
            return string.Format("Lat {0} Lon {1} LastUpdateDateUTC {2} AvailableForDisplay {3}", Latitude.ToString(), Longitude.ToString(), LastUpdateDateUTC.GetLocalDateTime().ToString(), AvailableForDisplay);
        }

    }
}
