/*
 * Enumerates log kinds Engine, CAN and AllCAN, numbered 0 to 2.
 */
namespace CyraNor
{
    public enum LogType
    {
        Engine,
        CAN,
        AllCAN
    }
}
