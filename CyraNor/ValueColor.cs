/*
 * Holds an RGB color as three integer components. The components are set only by a constructor,
 * either from numbers or from a six-character hex string.
 */
using System;
using CyraNor;
using System.Globalization;

namespace CyraNor
{
    public class ValueColor
    {
        public int R { get; private set; }
        public int G { get; private set; }
        public int B { get; private set; }

        public ValueColor(int R, int G, int B)
        {
            this.R = R;
            this.G = G;
            this.B = B;
        }

        /// <summary>
        /// Reads two hex digits per component, so "FFCC00" gives 255, 204, 0. On a null, short or
        /// non-hex string the exception is swallowed, and components not yet parsed stay 0.
        /// </summary>
        public ValueColor(string RGB)
        {
            try
            {
                this.R = Int32.Parse(RGB.Substring(0, 2), NumberStyles.HexNumber);
                this.G = Int32.Parse(RGB.Substring(2, 2), NumberStyles.HexNumber);
                this.B = Int32.Parse(RGB.Substring(4, 2), NumberStyles.HexNumber);
            }
            catch { }
        }

        /// <summary>
        /// Each getter builds a new instance on every call.
        /// </summary>
        public static ValueColor White { get { return new ValueColor(255, 255, 255); } }
        public static ValueColor Orange { get { return new ValueColor(255, 204, 0); } }
        public static ValueColor Green { get { return new ValueColor(173, 255, 47); } }
        public static ValueColor Yellow { get { return new ValueColor(255, 255, 0); } }
        public static ValueColor Gold { get { return new ValueColor(255, 215, 0); } }
        public static ValueColor Red { get { return new ValueColor(255, 0, 0); } }
    }
}
