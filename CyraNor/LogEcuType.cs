/*
 * Enumerates log ECU kinds: Siemens (0) and Bosch (1).
 */
namespace CyraNor
{
    public enum LogEcuType
    {
        Siemens,
        Bosch
    }
}
