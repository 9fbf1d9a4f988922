/*
 * Pairs a measurement system enum value with the MetricConverter used for it. Its display name
 * comes from resources under "MeasurementSystemType" plus the enum member name.
 */
using System;
using System.Text;
using CyraNor.Properties;

namespace CyraNor
{
    public class MeasurementSystem
    {
        public MeasurementSystemType Type { get; private set; }
        
        public MetricConverter Converter { get; private set; }

        public MeasurementSystem(MeasurementSystemType Type, MetricConverter Converter)
        {
            this.Type = Type;
            this.Converter = Converter;
        }

        public string Name
        {
            get
            {
                return Resources.ResourceManager.GetString("MeasurementSystemType" + Type.ToString());
            }
        }
    }
}
