/*
 * Sorts each StatusValueType into a pressure, AFR or temperature group and hands the value, label,
 * unit or decimal count to a protected virtual hook for that group. In this base class every value
 * hook returns its input unchanged, and the defaults are the lambda label, no AFR unit, kPa, °C
 * and two decimals. A subclass changes the unit system by overriding hooks, while the public
 * switch methods keep the grouping fixed, so values, units and decimals for one type always come
 * from the same group.
 */
namespace CyraNor
{
    using System;
    /// <summary>
    /// Base converter that keeps metric values; subclasses override the protected hooks for other
    /// unit systems.
    /// </summary>
    public class MetricConverter
    {
        /// <summary>
        /// Rpm, Throttle and any unlisted type pass through unchanged.
        /// </summary>
        public Single ConvertValueFromMetric(Single metricValue, StatusValueType valueType)
        {
            // Pressure and FuelPressure share one hook, and the four temperature types share
            // another, so one override converts every type in its group.
            switch (valueType)
            {
                case StatusValueType.Pressure:
                case StatusValueType.FuelPressure:
                    return ConvertPressureFromMetric(metricValue);
                case StatusValueType.Afr:
                    return ConvertAfrFromMetric(metricValue);
                case StatusValueType.TempEngine:
                case StatusValueType.TempExhaust:
                case StatusValueType.TempIntake:
                case StatusValueType.Egt:
                    return ConvertTempFromMetric(metricValue);
                case StatusValueType.Rpm:
                case StatusValueType.Throttle:
                // The default branch also catches any StatusValueType not listed, so a type added
                // later passes through unconverted until it gets a case here.
                default:
                    return JustLeaveTheSame(metricValue);
            }
        }

        /// <summary>
        /// An override of a FromMetric hook needs the matching ToMetric override, or a value
        /// converted out and back will not return to its metric number.
        /// </summary>
        protected virtual Single ConvertPressureFromMetric(Single value)
        {
            return JustLeaveTheSame(value);
        }

        protected virtual Single ConvertAfrFromMetric(Single value)
        {
            return JustLeaveTheSame(value);
        }

        protected virtual Single ConvertTempFromMetric(Single value)
        {
            return JustLeaveTheSame(value);
        }

        /// <summary>
        /// There are overloads for Single, String and Int32, and the compiler picks one by the
        /// argument type.
        /// </summary>
        protected Single JustLeaveTheSame(Single value)
        {
            return value;
        }

        /// <summary>
        /// Inverse of ConvertValueFromMetric, with the same grouping of value types.
        /// </summary>
        public Single ConvertValueToMetric(Single value, StatusValueType valueType)
        {
            switch (valueType)
            {
                case StatusValueType.Pressure:
                case StatusValueType.FuelPressure:
                    return ConvertPressureToMetric(value);
                case StatusValueType.Afr:
                    return ConvertAfrToMetric(value);
                case StatusValueType.TempEngine:
                case StatusValueType.TempExhaust:
                case StatusValueType.TempIntake:
                case StatusValueType.Egt:
                    return ConvertTempToMetric(value);
                case StatusValueType.Rpm:
                case StatusValueType.Throttle:
                default:
                    return JustLeaveTheSame(value);
            }
        }

        protected virtual Single ConvertPressureToMetric(Single value)
        {
            return JustLeaveTheSame(value);
        }

        protected virtual Single ConvertAfrToMetric(Single value)
        {
            return JustLeaveTheSame(value);
        }

        protected virtual Single ConvertTempToMetric(Single value)
        {
            return JustLeaveTheSame(value);
        }

        /// <summary>
        /// Only the AFR label changes with the unit system, since metric shows lambda and US shows
        /// AFR.
        /// </summary>
        public String GetLabel(String label, StatusValueType valueType)
        {
            // Every type other than Afr keeps the label the caller passed in.
            switch (valueType)
            {
                case StatusValueType.Afr:
                    return GetAFRLabel();
                default:
                    return JustLeaveTheSame(label);
            }
        }

        protected virtual String GetAFRLabel()
        {
            // The label is read from the entry's Name, while the pressure and temperature units
            // below are read from Value.
            return Units<AfrUnitType>.Get(AfrUnitType.Lambda).Name;
        }

        protected String JustLeaveTheSame(String label)
        {
            return label;
        }

        public String GetUnit(String unit, StatusValueType valueType)
        {
            // The grouping matches ConvertValueFromMetric, so the unit shown always belongs to the
            // group that converted the number.
            switch (valueType)
            {
                case StatusValueType.Afr:
                    return GetAFRUnit();
                case StatusValueType.Pressure:
                case StatusValueType.FuelPressure:
                    return GetPressureUnit();
                case StatusValueType.TempEngine:
                case StatusValueType.TempExhaust:
                case StatusValueType.TempIntake:
                case StatusValueType.Egt:
                    return GetTemperatureUnit();
                case StatusValueType.Rpm:
                case StatusValueType.Throttle:
                default:
                    return JustLeaveTheSame(unit);
            }
        }

        /// <summary>
        /// Lambda has no unit, so an empty string is returned.
        /// </summary>
        protected virtual String GetAFRUnit()
        {
            // For example, a subclass that shows AFR instead of lambda would override this to
            // return a unit string.
            return "";
        }

        protected virtual String GetPressureUnit()
        {
            // kPa and °C are the metric defaults, matching the base conversion hooks, which leave
            // values unchanged.
            return Units<PressureUnitType>.Get(PressureUnitType.kPa).Value;
        }

        protected virtual String GetTemperatureUnit()
        {
            return Units<TemperatureUnitType>.Get(TemperatureUnitType.C).Value;
        }

        /// <summary>
        /// Lambda has two decimals, for example 0.98, while AFR shows one, for example 14.4.
        /// </summary>
        public Int32 GetDecimals(Int32 decimals, StatusValueType valueType)
        {
            // Only Afr has a hook; every other type keeps the caller's decimal count.
            switch (valueType)
            {
                case StatusValueType.Afr:
                    return GetAFRDecimals();
                default:
                    return JustLeaveTheSame(decimals);
            }
        }

        protected virtual Int32 GetAFRDecimals()
        {
            // A subclass that shows AFR rather than lambda overrides this to return fewer
            // decimals.
            return 2;
        }

        protected Int32 JustLeaveTheSame(Int32 decimals) 
        {
            return decimals;
        }
    }
}
