/*
 * Decodes a raw log byte stream into StatusValues one line at a time. InitializeConversion sets
 * the buffer and resets the cursor and line counter. Each ConvertSingleLine call then reads the
 * source values in the order LogDataVersion gives for DataVersionType, each consuming a fixed
 * number of bytes, and afterwards fills the computable values derived from them. Most fields
 * decode differently per EcuType, and newer data versions switch Afr and Egt to the CJ125
 * calculator; EcuType, DataVersionType, Speed and UserConfiguration are read during conversion, so
 * set them first.
 */
using System;
namespace CyraNor
{
    public class StatusValuesConverter
    {
        /// <summary>
        /// The whole log buffer, read sequentially from the start.
        /// </summary>
        private byte[] byteData;
        /// <summary>
        /// Cursor into byteData; each value's case advances it by the bytes that value occupies, so
        /// the case widths together define one line's layout.
        /// </summary>
        private int byteDataIndex;
        /// <summary>
        /// Number of lines converted so far, used as the multiplier for Timestamp.
        /// </summary>
        private int byteDataLineNumber;

        private MapsManager mapsManager;
        private CJ125Calculator cj125Calculator;

        public UserConfiguration UserConfiguration { get; set; }
        /// <summary>
        /// Holds the decoded values of the most recently converted line.
        /// </summary>
        public StatusValuesCollection StatusValues { get; set; }
        public LogEcuType EcuType { get; set; }
        public LogDataVersionType DataVersionType { get; set; }
        public LogSpeedType Speed { get; set; }
    
        public StatusValuesConverter()
        {
            // Starts with a default configuration, whose lambda calibration is used by
            // older-format Afr decoding.
            this.UserConfiguration = new UserConfiguration();
            StatusValues = new StatusValuesCollection();
            mapsManager = new MapsManager();
            cj125Calculator = new CJ125Calculator();
        }

        public void InitializeConversion(byte[] data)
        {
            // Keeps a reference to the array and restarts decoding at its first byte and at line
            // zero.
            byteData = data;
            byteDataIndex = 0;
            byteDataLineNumber = 0;
        }

        public bool ConvertSingleLine()
        {
            // Returns false once every byte has been consumed, so callers can loop until it
            // returns false.
            if (byteDataIndex >= byteData.Length)
                return false;
            

            foreach (StatusValueType statusValueType in LogDataVersion.GetSourceValuesOrder(DataVersionType))
            {
                ConvertBytesToStatusValue(statusValueType); 
            }
            // Computable values are filled after all source values of the line, since
            // IgnitionAngle needs this line's Rpm and Pressure.
            foreach (StatusValueType statusValueType in LogDataVersion.GetDestinationValuesOrder(DataVersionType))
            {
                if (StatusValues[statusValueType].Computable)
                {
                    CalculateComputableStatusValue(statusValueType);
                }
            }
            // Incremented after the line, so the first line's Timestamp is 0.
            byteDataLineNumber++;
            return true;
        }

        private void CalculateComputableStatusValue(StatusValueType valueType)
        {
            StatusValue statusValue = StatusValues[valueType];
            switch (valueType)
            {
                case StatusValueType.IgnitionAngle:
                    // Looked up from maps for the ECU type, using this line's Rpm and Pressure.
                    statusValue.BaseValue = mapsManager.GetIgnitionAngle(StatusValues[StatusValueType.Rpm].BaseValue, StatusValues[StatusValueType.Pressure].BaseValue, EcuType);
                    break;
                case StatusValueType.Timestamp:
                    // For example, with an interval of 0.1 on the third line (byteDataLineNumber
                    // 2) the timestamp is 0.2.
                    statusValue.BaseValue = LogDataVersion.GetTimeInterval(DataVersionType, Speed) * byteDataLineNumber;
                    break;               
            }
        }

        /// <summary>
        /// Decodes one source value at byteDataIndex into StatusValues and advances the cursor by
        /// that value's fixed width. Where Siemens and Bosch branches exist, any other EcuType
        /// leaves the value unchanged but still advances the cursor, keeping later fields aligned.
        /// </summary>
        private void ConvertBytesToStatusValue(StatusValueType valueType)
        {
            StatusValue statusValue = StatusValues[valueType];
            switch (valueType)
            {
                case StatusValueType.EcuPower:
                    // Siemens scales by 1/12.8 and Bosch by 0.1, so a raw 128 gives 10 and 12.8
                    // respectively.
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] / 12.8f;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.1f;
                    byteDataIndex++;
                    break;
                case StatusValueType.TempEngine:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] - 60;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        statusValue.BaseValue = byteData[byteDataIndex] - 60;
                    }
                    byteDataIndex++;
                    break;
                case StatusValueType.TempExhaust:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] - 60;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // Bosch exhaust uses an offset of 70 and then a scale: a raw 170 gives
                        // 100, corrected to about 94.9.
                        statusValue.BaseValue = byteData[byteDataIndex] - 70;
                        statusValue.BaseValue = CorrectBoschTempExhaust(statusValue.BaseValue);
                    }
                    byteDataIndex++;
                    break;
                case StatusValueType.ThrottleBodyAirMassFlow:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // Bosch 16-bit values are big-endian, scaled and then truncated to int:
                        // bytes 0x03, 0xE8 give 1000 * 0.1 = 100.
                        statusValue.BaseValue = (int)(((byteData[byteDataIndex] << 8) + byteData[byteDataIndex + 1]) * 0.1f);
                    }
                    byteDataIndex += 2;
                    break;
                case StatusValueType.IgnitionAngleOutputCylinder1:
                case StatusValueType.IgnitionAngleOutputCylinder2:
                case StatusValueType.IgnitionAngleOutputCylinder3:
                case StatusValueType.OptimumIgnitionAngle:
                case StatusValueType.BasicIgnitionAngle:
                case StatusValueType.DesiredIgnitionAngleAfterTorqueIntervention:
                case StatusValueType.RelativeAirCharge:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // Each of these ignition-angle and air-charge fields is one byte scaled by
                        // 0.75, so a raw 40 gives 30.
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.75f;
                    }
                    byteDataIndex++;
                    break;
                case StatusValueType.DesiredLambda:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // Only the first of the two bytes is used: a raw 128 gives 128/256 + 0.5 =
                        // 1.0.
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.00390625f + 0.5f;
                    }
                    byteDataIndex += 2;
                    break;
                case StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder1:
                case StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder2:
                case StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder3:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // The raw byte is stored unscaled.
                        statusValue.BaseValue = byteData[byteDataIndex];
                    }
                    byteDataIndex++;
                    break;
                case StatusValueType.MassFuelFlowInjected:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // The big-endian 16-bit raw value is multiplied by 0.09375 and truncated,
                        // so a raw 1000 gives 93.
                        statusValue.BaseValue = (int)(((byteData[byteDataIndex] << 8) + byteData[byteDataIndex + 1]) * 0.09375f);
                    }
                    byteDataIndex += 2;
                    break;
                case StatusValueType.FuelInjectionTime1:
                case StatusValueType.FuelInjectionTime2:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                    {
                        // A raw 1000 gives 6.4, truncated to 6.
                        statusValue.BaseValue = (int)(((byteData[byteDataIndex] << 8) + byteData[byteDataIndex + 1]) * 0.0064f);
                    }
                    byteDataIndex += 2;
                    break;
                case StatusValueType.TempIntake:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] - 60;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = byteData[byteDataIndex] - 60;
                    byteDataIndex++;
                    break;
                case StatusValueType.Pressure:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.1f + byteData[byteDataIndex + 1] * 25.6f;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = (byteData[byteDataIndex] + byteData[byteDataIndex + 1] * 256) / 256;
                    byteDataIndex += 2;
                    break;
                case StatusValueType.Rpm:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] + byteData[byteDataIndex + 1] * 256;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = (int)(((byteData[byteDataIndex] << 8) + byteData[byteDataIndex + 1]) * 0.25f);
                    byteDataIndex += 2;
                    break;
                case StatusValueType.Throttle:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.0026f + byteData[byteDataIndex + 1] * 0.672f;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.3922f;
                    byteDataIndex += 2;
                    break;
                case StatusValueType.HeaterVoltage:
                    // BitConverter reads the two bytes as a signed value in the platform's byte
                    // order, and the value is stored unscaled.
                    statusValue.BaseValue = BitConverter.ToInt16(byteData, byteDataIndex);
                    byteDataIndex += 2;
                    break;
                case StatusValueType.HeaterCurrent:
                    statusValue.BaseValue = BitConverter.ToInt16(byteData, byteDataIndex);
                    byteDataIndex += 2;
                    break;
                case StatusValueType.Afr:
                    // From StatusBytesFormat_10 onward the raw value goes through the CJ125
                    // calculator; older logs use the user's linear calibration, divided by 14.7 to
                    // turn the air-fuel ratio into lambda.
                    if (DataVersionType >= LogDataVersionType.StatusBytesFormat_10)
                    {
                        short dataValue = BitConverter.ToInt16(byteData, byteDataIndex);
                        statusValue.BaseValue = cj125Calculator.CalculateLambda(dataValue);

                        byteDataIndex += 2;
                    }
                    else
                    {
                        statusValue.BaseValue =
                            (BitConverter.ToInt16(byteData, byteDataIndex)*this.UserConfiguration.LambdaCalibration.A +
                             this.UserConfiguration.LambdaCalibration.B)/14.7f;
                        byteDataIndex += 2;
                    }
                    break;
                case StatusValueType.DtcCode:
                    // The two bytes become four uppercase hex digits: 0x01, 0x23 give P0123, while
                    // 0x00, 0x00 clear the text.
                    string hexCode = byteData[byteDataIndex].ToString("X2") + byteData[byteDataIndex + 1].ToString("X2");
                    if (hexCode == "0000")
                    {
                        statusValue.TextValue = "";
                    }
                    else
                    {
                        statusValue.TextValue = "P" + hexCode;
                    }
                    byteDataIndex += 2;
                    break;
                case StatusValueType.Egt:
                    // Newer formats turn the raw reading into a temperature with the CJ125
                    // calculator, while older ones apply CorrectEGT to the raw value.
                    if (DataVersionType >= LogDataVersionType.StatusBytesFormat_10)
                    {
                        short dataValue = BitConverter.ToInt16(byteData, byteDataIndex);
                        statusValue.BaseValue = cj125Calculator.CalculateTemperature(dataValue);

                        byteDataIndex += 2;
                    }
                    else
                    {
                        statusValue.BaseValue = BitConverter.ToInt16(byteData, byteDataIndex);
                        statusValue.BaseValue = CorrectEGT(statusValue.BaseValue);
                        byteDataIndex += 2;
                    }
                    break;
                case StatusValueType.NoiseLevel:
                    // Little-endian 16-bit and unscaled: bytes 0x10, 0x27 give 16 + 39 * 256 =
                    // 10000.
                    statusValue.BaseValue = byteData[byteDataIndex] + byteData[byteDataIndex + 1] * 256;
                    byteDataIndex += 2;
                    break;
                case StatusValueType.FuelPressure:
                    short fuelPressureAdcValue =BitConverter.ToInt16(byteData, byteDataIndex);
                    // The ADC reading becomes volts; anything below 0.5 V reads as 0, and above
                    // that each volt adds 1000, so 1.5 V gives 1000.
                    float fuelPressureVoltage = cj125Calculator.CalculateVoltageFromADC_V(fuelPressureAdcValue);

                    if (fuelPressureVoltage < 0.5)
                        statusValue.BaseValue = 0;
                    else
                        statusValue.BaseValue = (fuelPressureVoltage - 0.5f) * 1000;
                    byteDataIndex += 2;
                    break;
                case StatusValueType.PedalPosition:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = byteData[byteDataIndex] * 0.3922f;
                    byteDataIndex += 2;
                    break;
                case StatusValueType.VehicleSpeed:
                    if (EcuType == LogEcuType.Siemens)
                        statusValue.BaseValue = 0;
                    if (EcuType == LogEcuType.Bosch)
                        statusValue.BaseValue = (int)(((byteData[byteDataIndex] << 8) + byteData[byteDataIndex + 1]) * 0.1f);
                    byteDataIndex += 2;
                    break;
                case StatusValueType.Sensor2:
                    int sensor2AdcValue = BitConverter.ToInt16(byteData, byteDataIndex);
                    // The ADC count over a 1023 full scale, times 3.3 V and doubled: 1023 gives
                    // 6.6 and 512 gives about 3.3.
                    statusValue.BaseValue = (sensor2AdcValue / 1023.0f) * 3.3f * 2;
                    byteDataIndex += 2;
                    break;
                default:
                    // Any value type not listed here stops conversion with an exception, so a new
                    // type in a source order needs its own case.
                    throw new Exception("StatusValueType not handled by byte converter");
            }
          
        }

        private float CorrectBoschTempEngine(float engineTemp)
        {
            return engineTemp * 88.0f / 103.0f * 91.0f / 95.0f;
        }
        private float CorrectBoschTempExhaust(float exhaustTemp)
        {
            // Scales by 50/59 and then by 28/25, about 0.949 in total.
            return exhaustTemp * 50.0f / 59.0f * 28.0f / 25.0f;
        }

        private float CorrectTemp(float engineTemp, float zeroCorrectionPoint, float value, float correctValue)
        {
            return engineTemp * correctValue / value;
        }

        private float CorrectEGT(float egt)
        {
            // Removes an offset of 500 and scales by 1.15, so a raw 700 gives 230.
            return ((egt - 500) * 2.3f) / 2.0f;
        }
    }
}
