/*
 * Static lookup tables keyed by LogDataVersionType: a packet size, a source list and a destination
 * list of value types, and the time between packets for a log speed. GetValuePacketsCountPerSecond
 * is derived from GetTimeInterval. CANbytes is handled only by GetValuePacketSize; every other
 * method throws for it, and each method throws for any type it does not list.
 */
using System;
using System.Collections.Generic;

namespace CyraNor
{
    public class LogDataVersion
    {
        /// <summary>
        /// Maps each type to a fixed integer: CANbytes 16, formats 1 to 6 and 6tp 18, format 7 24,
        /// format 8 26, format 9 46. An unlisted type throws, and this message, unlike the others,
        /// does not name the type.
        /// </summary>
        public static int GetValuePacketSize(LogDataVersionType type)
        {
            switch (type)
            {
                case LogDataVersionType.CANbytes: return 16;
                case LogDataVersionType.StatusBytesFormat_1:
                case LogDataVersionType.StatusBytesFormat_2:
                case LogDataVersionType.StatusBytesFormat_3:
                case LogDataVersionType.StatusBytesFormat_4:
                case LogDataVersionType.StatusBytesFormat_5:
                case LogDataVersionType.StatusBytesFormat_6:
                // These seven types share 18 even though their value lists hold 10, 12, 10, 12,
                // 12, 11 and 11 entries.
                case LogDataVersionType.StatusBytesFormat_6tp: return 18;
                case LogDataVersionType.StatusBytesFormat_7: return 24;
                case LogDataVersionType.StatusBytesFormat_8: return 26;
                case LogDataVersionType.StatusBytesFormat_9: return 46;
                default: throw new Exception("GetValuePacketSize unhandled LogDataVersionType");
            }
        }

        /// <summary>
        /// Builds a new list on every call, so a caller may change the result without affecting
        /// later calls. The first seven entries, EcuPower through Throttle, are the same in every
        /// format; the formats differ only in what follows.
        /// </summary>
        public static List<StatusValueType> GetSourceValuesOrder(LogDataVersionType type)
        {
            switch (type)
            {
                // Format 1 holds 10 entries, ending with the two heater values and Afr.
                case LogDataVersionType.StatusBytesFormat_1: return new List<StatusValueType>{ StatusValueType.EcuPower,StatusValueType.TempEngine,StatusValueType.TempExhaust,StatusValueType.TempIntake, StatusValueType.Pressure,StatusValueType.Rpm,StatusValueType.Throttle,StatusValueType.HeaterVoltage,StatusValueType.HeaterCurrent,StatusValueType.Afr };
                // Format 2 is format 1 with DtcCode and Egt appended, 12 entries.
                case LogDataVersionType.StatusBytesFormat_2: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.HeaterVoltage, StatusValueType.HeaterCurrent, StatusValueType.Afr,StatusValueType.DtcCode,StatusValueType.Egt };
                // Format 3 drops the heater values and puts Egt before DtcCode, the reverse of
                // format 2, 10 entries.
                case LogDataVersionType.StatusBytesFormat_3: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.Afr,StatusValueType.Egt,StatusValueType.DtcCode };
                // Format 4 moves DtcCode ahead of Afr and Egt and appends the heater values, 12
                // entries.
                case LogDataVersionType.StatusBytesFormat_4: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.HeaterVoltage, StatusValueType.HeaterCurrent };
                // Format 5 lists exactly the same types in the same order as format 4.
                case LogDataVersionType.StatusBytesFormat_5: return new List<StatusValueType>{ StatusValueType.EcuPower,StatusValueType.TempEngine,StatusValueType.TempExhaust,StatusValueType.TempIntake, StatusValueType.Pressure,StatusValueType.Rpm,StatusValueType.Throttle,StatusValueType.DtcCode, StatusValueType.Afr,StatusValueType.Egt,StatusValueType.HeaterVoltage,StatusValueType.HeaterCurrent  };
                // Format 6 replaces the heater values of format 5 with NoiseLevel, 11 entries.
                case LogDataVersionType.StatusBytesFormat_6: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel };
                // Format 6tp matches format 6 here; the two differ only in their destination
                // lists.
                case LogDataVersionType.StatusBytesFormat_6tp: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel };
                // Format 7 extends format 6 with FuelPressure, VehicleSpeed and PedalPosition, 14
                // entries.
                case LogDataVersionType.StatusBytesFormat_7: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt,StatusValueType.NoiseLevel,StatusValueType.FuelPressure,StatusValueType.VehicleSpeed,StatusValueType.PedalPosition };
                // Format 8 appends Sensor2 to format 7, 15 entries.
                case LogDataVersionType.StatusBytesFormat_8: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.FuelPressure, StatusValueType.VehicleSpeed,StatusValueType.PedalPosition,StatusValueType.Sensor2 };
                // Format 9 appends 15 more types to format 8, from ThrottleBodyAirMassFlow to
                // FuelInjectionTime2, 30 entries.
                case LogDataVersionType.StatusBytesFormat_9: return new List<StatusValueType> { StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.FuelPressure, StatusValueType.VehicleSpeed,StatusValueType.PedalPosition,StatusValueType.Sensor2, StatusValueType.ThrottleBodyAirMassFlow, StatusValueType.IgnitionAngleOutputCylinder1, StatusValueType.IgnitionAngleOutputCylinder2, StatusValueType.IgnitionAngleOutputCylinder3, StatusValueType.OptimumIgnitionAngle, StatusValueType.BasicIgnitionAngle, StatusValueType.DesiredIgnitionAngleAfterTorqueIntervention, StatusValueType.DesiredLambda, StatusValueType.RelativeAirCharge, StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder1, StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder2, StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder3, StatusValueType.MassFuelFlowInjected,StatusValueType.FuelInjectionTime1, StatusValueType.FuelInjectionTime2 };
                default: throw new Exception("GetSourceValuesOrder unhandled LogDataVersionType " + type.ToString());
            }
        }

        /// <summary>
        /// Also builds a new list per call. For formats 1 to 4 the destination list equals the
        /// source list; from format 5 on it starts with Timestamp, which no source list contains.
        /// </summary>
        public static List<StatusValueType> GetDestinationValuesOrder(LogDataVersionType type)
        {
            switch (type)
            {
                // Same 10 types in the same order as the format 1 source list.
                case LogDataVersionType.StatusBytesFormat_1: return new List<StatusValueType> {StatusValueType.EcuPower,StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake,StatusValueType.Pressure,StatusValueType.Rpm,StatusValueType.Throttle, StatusValueType.HeaterVoltage, StatusValueType.HeaterCurrent,StatusValueType.Afr,};
                case LogDataVersionType.StatusBytesFormat_2: return new List<StatusValueType> {StatusValueType.EcuPower,StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake,StatusValueType.Pressure,StatusValueType.Rpm,StatusValueType.Throttle, StatusValueType.HeaterVoltage, StatusValueType.HeaterCurrent,StatusValueType.Afr,StatusValueType.DtcCode,StatusValueType.Egt };
                // Format 3 keeps the source order, including Egt before DtcCode.
                case LogDataVersionType.StatusBytesFormat_3: return new List<StatusValueType> {StatusValueType.EcuPower,StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake,StatusValueType.Pressure,StatusValueType.Rpm,StatusValueType.Throttle, StatusValueType.Afr, StatusValueType.Egt,StatusValueType.DtcCode };
                case LogDataVersionType.StatusBytesFormat_4: return new List<StatusValueType> {StatusValueType.EcuPower,StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake,StatusValueType.Pressure,StatusValueType.Rpm,StatusValueType.Throttle, StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.HeaterVoltage, StatusValueType.HeaterCurrent};
                // Compared with its source, format 5 adds Timestamp and IgnitionAngle and moves
                // DtcCode to the end, 14 entries against 12.
                case LogDataVersionType.StatusBytesFormat_5: return new List<StatusValueType> { StatusValueType.Timestamp,StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle,StatusValueType.IgnitionAngle, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.HeaterVoltage, StatusValueType.HeaterCurrent ,StatusValueType.DtcCode};
                // Format 6 likewise adds Timestamp and IgnitionAngle and moves DtcCode after
                // NoiseLevel, 13 entries.
                case LogDataVersionType.StatusBytesFormat_6: return new List<StatusValueType> { StatusValueType.Timestamp,StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle,StatusValueType.IgnitionAngle, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.DtcCode };
                // Format 6tp is format 6 without IgnitionAngle, 12 entries, which is the only
                // point where the two formats differ.
                case LogDataVersionType.StatusBytesFormat_6tp: return new List<StatusValueType> { StatusValueType.Timestamp,StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.DtcCode};
                // Format 7 adds only Timestamp and places DtcCode after NoiseLevel, whereas its
                // source has it before Afr, 15 entries.
                case LogDataVersionType.StatusBytesFormat_7: return new List<StatusValueType> { StatusValueType.Timestamp,StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.DtcCode, StatusValueType.FuelPressure,StatusValueType.VehicleSpeed,StatusValueType.PedalPosition };
                // Format 8 is format 7 with Sensor2 at the end, 16 entries.
                case LogDataVersionType.StatusBytesFormat_8: return new List<StatusValueType> { StatusValueType.Timestamp,StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.DtcCode, StatusValueType.FuelPressure, StatusValueType.VehicleSpeed,StatusValueType.PedalPosition ,StatusValueType.Sensor2};
                // Format 9 keeps the source order exactly, with Timestamp in front, 31 entries.
                case LogDataVersionType.StatusBytesFormat_9: return new List<StatusValueType> { StatusValueType.Timestamp,StatusValueType.EcuPower, StatusValueType.TempEngine, StatusValueType.TempExhaust, StatusValueType.TempIntake, StatusValueType.Pressure, StatusValueType.Rpm, StatusValueType.Throttle,  StatusValueType.DtcCode, StatusValueType.Afr, StatusValueType.Egt, StatusValueType.NoiseLevel, StatusValueType.FuelPressure, StatusValueType.VehicleSpeed,StatusValueType.PedalPosition, StatusValueType.Sensor2, StatusValueType.ThrottleBodyAirMassFlow, StatusValueType.IgnitionAngleOutputCylinder1, StatusValueType.IgnitionAngleOutputCylinder2, StatusValueType.IgnitionAngleOutputCylinder3, StatusValueType.OptimumIgnitionAngle, StatusValueType.BasicIgnitionAngle, StatusValueType.DesiredIgnitionAngleAfterTorqueIntervention, StatusValueType.DesiredLambda, StatusValueType.RelativeAirCharge, StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder1, StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder2, StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder3, StatusValueType.MassFuelFlowInjected, StatusValueType.FuelInjectionTime1, StatusValueType.FuelInjectionTime2 };
                default: throw new Exception("GetDestinationValuesOrder unhandled LogDataVersionType " + type.ToString());
            }
        }

        /// <summary>
        /// Returns the interval between packets in seconds.
        /// Normal gives 0.1 s, and any other speed gives 0.05 s. CANbytes throws here.
        /// </summary>
        public static float GetTimeInterval(LogDataVersionType type, LogSpeedType logSpeed)
        {
            switch (type)
            {
                case LogDataVersionType.StatusBytesFormat_1:
                case LogDataVersionType.StatusBytesFormat_2:
                case LogDataVersionType.StatusBytesFormat_3:
                case LogDataVersionType.StatusBytesFormat_4:
                case LogDataVersionType.StatusBytesFormat_5:
                case LogDataVersionType.StatusBytesFormat_6:
                case LogDataVersionType.StatusBytesFormat_6tp:
                case LogDataVersionType.StatusBytesFormat_7:
                case LogDataVersionType.StatusBytesFormat_8:
                // All ten formats share one rule, so the log speed alone decides the result.
                case LogDataVersionType.StatusBytesFormat_9: return logSpeed == LogSpeedType.Normal ? 0.1f : 0.05f;
                default: throw new Exception("GetTimeInterval unhandled LogDataVersionType " + type.ToString());
            }
        }

        public static float GetValuePacketsCountPerSecond(LogDataVersionType type, LogSpeedType logSpeed)
        {
            // The reciprocal of the interval: about 10 packets per second at Normal speed and
            // about 20 otherwise, as a float. CANbytes throws inside GetTimeInterval.
            return 1 / GetTimeInterval(type, logSpeed);
        }
    }
}
