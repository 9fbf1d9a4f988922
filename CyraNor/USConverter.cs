/*
 * Converts metric values to US units and back by overriding MetricConverter's hooks, and supplies
 * US unit labels and one AFR decimal; each To method inverts its From counterpart.
 */
namespace CyraNor
{
    using System;

    public class USConverter : MetricConverter
    {
        protected override Single ConvertAfrFromMetric(Single value)
        {
            // Example: 1.0 becomes 14.7, and ConvertAfrToMetric maps 14.7 back to 1.0.
            return value * 14.7f;
        }

        protected override Single ConvertPressureFromMetric(Single value)
        {
            return value * 0.14503774f - 14.5f;
        }

        protected override Single ConvertTempFromMetric(Single value)
        {
            // Celsius to Fahrenheit: 100 becomes 212 and 0 becomes 32.
            return (value * 9 / 5) + 32;
        }
        
        protected override Single ConvertAfrToMetric(Single value)
        {
            return value / 14.7f;
        }

        protected override Single ConvertPressureToMetric(Single value)
        {
            // Adds the offset back before dividing by the same factor, which undoes
            // ConvertPressureFromMetric.
            return (value + 14.5f) / 0.14503774f;
        }

        protected override Single ConvertTempToMetric(Single value)
        {
            return (value - 32) * 5 / 9;
        }

        protected override String GetAFRLabel()
        {
            return Units<AfrUnitType>.Get(AfrUnitType.AFR).Name;
        }

        protected override String GetPressureUnit()
        {
            return Units<PressureUnitType>.Get(PressureUnitType.psi).Value;
        }

        protected override String GetTemperatureUnit()
        {
            return Units<TemperatureUnitType>.Get(TemperatureUnitType.F).Value;
        }

        protected override Int32 GetAFRDecimals()
        {
            return 1;
        }
    }
}
