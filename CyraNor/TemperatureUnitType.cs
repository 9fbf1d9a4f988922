/*
 * Enumerates temperature units: C (0) and F (1).
 */
namespace CyraNor
{
    public enum TemperatureUnitType
    {
        C,
        F
    }
}
