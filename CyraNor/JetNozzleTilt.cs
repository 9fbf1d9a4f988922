/*
 * Holds a jet nozzle tilt setting made of a mode and a speed. It can be filled from a two-byte
 * block or copied from another setting, and the copy happens only when something differs. For
 * display it turns into a localized label, and the speed is appended only in the up-above-speed
 * mode.
 */
using System;
using System.Globalization;
using CyraNor.Properties;

namespace CyraNor
{
    public class JetNozzleTilt
    {
        public JetNozzleTiltType Type { get; set; }

        public int Speed { get; set; }

        public JetNozzleTilt()
        {
            Type = JetNozzleTiltType.Off;
            Speed = 0;
        }

        public string GetValueFormatted(UserConfiguration configuration)
        {
            NumberFormatInfo numberFormat = new NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = configuration.DecimalSeparator.Value;

            switch (Type)
            {
                case JetNozzleTiltType.Off:
                    return Resources.JetNozzleTiltOffLabel;
                case JetNozzleTiltType.Down:
                    return Resources.JetNozzleTiltDownLabel;
                case JetNozzleTiltType.Up:
                    return Resources.JetNozzleTiltUpLabel;
                case JetNozzleTiltType.UpAboveSpeed:
                    return String.Format("{0} {1}", Resources.JetNozzleTiltUpAboveSpeedLabel, Speed.ToString());
                // Any mode outside the four named ones, such as one cast from an unexpected byte
                // in Set, is shown as off.
                default:
                    return Resources.JetNozzleTiltOffLabel;
            }
        }

        public bool IsEqual(JetNozzleTilt jetNozzleTilt)
        {
            return Type == jetNozzleTilt.Type && Speed == jetNozzleTilt.Speed;
        }

        /// <summary>
        /// Returns true only when the mode or the speed actually differed and was copied, so
        /// callers can tell whether the setting moved.
        /// </summary>
        public bool Change(JetNozzleTilt jetNozzleTilt)
        {
            if (!IsEqual(jetNozzleTilt))
            {
                Type = jetNozzleTilt.Type;
                Speed = jetNozzleTilt.Speed;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Byte 0 is cast straight to the mode and byte 1 becomes the speed, so the speed ranges
        /// from 0 to 255. An array shorter than two bytes throws IndexOutOfRangeException.
        /// </summary>
        public void Set(Byte[] jetNozzleTiltData)
        {
            Type = (JetNozzleTiltType)jetNozzleTiltData[0];
            Speed = jetNozzleTiltData[1];
        }
    }
}
