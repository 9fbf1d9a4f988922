/*
 * Keeps a static list with one MeasurementSystem per MeasurementSystemType value, built once in
 * the static constructor with the converter chosen for that type; List exposes it and Get looks
 * one up by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyraNor
{
    public class MeasurementSystems
    {
        private static List<MeasurementSystem> list;

        static MeasurementSystems()
        {
            list = new List<MeasurementSystem>();

            // Runs in enum order; any enum value without a case in GetConverter throws here, which
            // surfaces as a TypeInitializationException on first use of the class.
            foreach (MeasurementSystemType measurementSystemTypeItem in Enum.GetValues(typeof(MeasurementSystemType)))
            {
                list.Add(new MeasurementSystem(measurementSystemTypeItem, GetConverter(measurementSystemTypeItem)));
            }
        }

        private static MetricConverter GetConverter(MeasurementSystemType measurementSystemType)
        {
            switch (measurementSystemType)
            {
                case MeasurementSystemType.Metric: return new MetricConverter();
                // Returned as MetricConverter, so USConverter has to derive from it for this to
                // compile.
                case MeasurementSystemType.US: return new USConverter();
                default: throw new Exception("Unhandled MeasurementSystemType");
            } 
        }

        public static IEnumerable<MeasurementSystem> List { get { return list; } }

        public static MeasurementSystem Get(MeasurementSystemType measurementSystemType)
        {
            // FirstOrDefault gives null when nothing matches, which can only happen for a value
            // outside the enum.
            return list.FirstOrDefault(m=>m.Type==measurementSystemType);
        }

    }
}
