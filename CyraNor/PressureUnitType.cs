/*
 * Enumerates pressure units: kPa (0) and psi (1).
 */
namespace CyraNor
{
    public enum PressureUnitType
    {
        kPa,
        psi
    }
}
