/*
 * Holds a lambda calibration as two float coefficients with built-in defaults. It formats both
 * coefficients with the user's decimal separator and copies another calibration in, reporting
 * whether anything changed.
 */
using System;
using System.Globalization;

namespace CyraNor
{
    public class LambdaCalibration
    {
        public float A { get; set; }

        public float B { get; set; }

        public LambdaCalibration()
        {
            A = 0.023478f;
            B = 9.000000f;
        }

        public string GetValueFormatted(UserConfiguration configuration)
        {
            NumberFormatInfo numberFormat = new NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = configuration.DecimalSeparator.Value;

            // Only the decimal separator is overridden on a fresh NumberFormatInfo, so with a
            // comma separator the default A prints as "0,023478".
            return String.Format("A = {0}  B = {1}", A.ToString(numberFormat), B.ToString(numberFormat));
        }

        public bool Change(LambdaCalibration lambdaCalibration)
        {
            // Coefficients are compared exactly, so even a tiny difference in either one causes
            // both to be copied and a true result.
            if (A != lambdaCalibration.A || B != lambdaCalibration.B)
            {
                A = lambdaCalibration.A;
                B = lambdaCalibration.B;
                return true;
            }

            return false;
        }
    }
}
