/*
 * Turns raw ADC readings into sensor temperature and lambda. A reading is scaled to volts and then
 * turned into one of two values: a resistance for the temperature path, or a pump current in mA
 * for the lambda path. That value is mapped through a nine-row lookup table. TwoPoints picks the
 * two rows that bracket the value, and LinePassingThroughTwoPointsEquation draws a line through
 * them, so values inside the table are interpolated and values beyond either end are extrapolated
 * from the first or last segment.
 */
using System;

namespace CyraNor
{
    public class CJ125Calculator
    {
        /// <summary>
        /// A reading equal to this marker counts as missing, and both Calculate methods then return
        /// 0 without converting it.
        /// </summary>
        private const Int16 AdcDataNotAvailable = 4095;
        private const float SensorHeatingTop2GroundVoltageSourceSink_V = 0.29411766f;
        private const float SensorHeatingCurrent_A = 0.00775f;
        private const float Ip_ResistanceGround2Us_Ohm = 1052.3f;
        private const float AdcReferenceVoltage_V = 6.6f;
        private const float AdcMaxValue = 1023f;

        /// <summary>
        /// Rows of (current in mA, lambda) here and of (resistance, temperature) below; column 0
        /// must ascend because TwoPoints scans it in order to find the bracketing rows.
        /// </summary>
        private float[,] CurrentLambdaConvertData;
        private float[,] ResistanceTemperatureConvertData;

        public CJ125Calculator()
        {
            InitCurrentLambdaConvertData();
            InitResistanceTemperatureConvertData();
        }

        private void InitCurrentLambdaConvertData()
        {
            CurrentLambdaConvertData = new float[9, 2] 
               {{ -1.85f, 0.7f },
                { -1.08f, 0.8f },
                { -0.76f, 0.85f },
                { -0.47f, 0.9f },
                { -0.00f, 1.009f },
                { +0.34f, 1.18f },
                { +0.68f, 1.43f },
                { +0.95f, 1.7f },
                { +1.40f, 2.42f }};
        }

        private void InitResistanceTemperatureConvertData()
        {
            ResistanceTemperatureConvertData = new float[9, 2] 
               {{  39, 1000 },
	            {  41,  950 },
	            {  46,  900 },
	            {  51,  850 },
	            {  62,  800 },
	            {  80,  750 },
	            { 110,  700 },
	            { 170,  650 },
	            { 280,  600 }};
        }

        public float CalculateTemperature(Int16 ur_adc)
        {
            if (ur_adc == AdcDataNotAvailable) //not available
                return 0;
            else
                return ApproximateTemperature(CalculateResistance(ur_adc));
        }

        private float CalculateResistance(Int16 ur_adc)
        {
            // Subtracts the fixed voltage offset and divides by the constant heating current.
            // Example: reading 512 gives about 3.303 V, and (3.303 − 0.294) / 0.00775 ≈ 388 ohms.
            return (CalculateVoltageFromADC_V(ur_adc) - SensorHeatingTop2GroundVoltageSourceSink_V) / SensorHeatingCurrent_A;
        }

        public float ApproximateTemperature(float resistance)
        {
            // Example: 60 lies between rows (51, 850) and (62, 800), giving 850 − 50 × 9 / 11 ≈
            // 809.1; 300 is past the last row, so it is extrapolated from (170, 650)–(280, 600) to
            // about 590.9.
            return LinePassingThroughTwoPointsEquation(resistance, new TwoPoints(resistance, ResistanceTemperatureConvertData));
        }

        public float CalculateLambda(Int16 ua_adc)
        {
            if (ua_adc == AdcDataNotAvailable) // not available
                return 0;
            else
                return ApproximateLambda(CalculateLambdaCurrent_mA(ua_adc));
        }

        public float ApproximateLambda(float current)
        {
            // Example: 0 mA matches the key −0.00 exactly, so the segment (−0.47, 0.9)–(0, 1.009)
            // is used and the result is 1.009.
            return LinePassingThroughTwoPointsEquation(current, new TwoPoints(current, CurrentLambdaConvertData));
        }

        private float LinePassingThroughTwoPointsEquation(float x, TwoPoints twoPoints)
        {
            return (twoPoints.Y2 - twoPoints.Y1) * (x - twoPoints.X1) / (twoPoints.X2 - twoPoints.X1) + twoPoints.Y1;
        }

        private float CalculateLambdaCurrent_mA(Int16 ua_adc)
        {
            // Volts divided by the fixed resistance give amps, and ×1000 gives mA, so 1.0523 V
            // becomes 1 mA.
            return CalculateVoltageFromADC_V(ua_adc) / Ip_ResistanceGround2Us_Ohm * 1000;
        }

        public float CalculateVoltageFromADC_V(Int16 adc)
        {
            return AdcReferenceVoltage_V * adc / AdcMaxValue;
        }

        /// <summary>
        /// X1/Y1 come from the row before the stored index and X2/Y2 from the row at it, so
        /// GetDataIndex must keep the index between 1 and the last row.
        /// </summary>
        private class TwoPoints
        {
            private float[,] data;
            private Int32 dataIndex;

            public TwoPoints(float dataValue, float[,] data)
            {
                this.data = data;
                dataIndex = GetDataIndex(dataValue);
            }

            public float X1 
            {
                get
                {
                    return data[dataIndex - 1, 0];
                }
            }

            public float Y1
            {
                get
                {
                    return data[dataIndex - 1, 1];
                }
            }

            public float X2
            {
                get
                {
                    return data[dataIndex, 0];
                }
            }

            public float Y2
            {
                get
                {
                    return data[dataIndex, 1];
                }
            }

            private Int32 GetDataIndex(float dataValue)
            {
                // Length counts every element of the two-column array, so half of it is the row
                // count.
                for (Int32 i = 0; i < data.Length / 2; i++)
                {
                    if (dataValue <= data[i, 0])
                    {
                        // A value at or below the first key still needs a row before it, so the
                        // first segment is used and extrapolated.
                        if (i == 0)
                            return 1;
                        else
                            return i;
                    }
                }

                // A value above every key falls back to the last two rows.
                return data.Length / 2 - 1;
            }
        }
    }
}
