/*
 * Names the three unit categories UserConfiguration can switch: Afr, Pressure, Temperature.
 */
namespace CyraNor
{
    public enum UnitType
    {
        Afr,
        Pressure,
        Temperature
    }
}
