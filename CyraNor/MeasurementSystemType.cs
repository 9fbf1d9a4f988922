/*
 * Enumerates measurement systems: Metric (0) and US (1).
 */
namespace CyraNor
{
    public enum MeasurementSystemType
    {
        Metric,
        US
    }
}
