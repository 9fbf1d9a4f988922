/*
 * Enumerates log speeds: Normal (0) and Fast (1).
 */
namespace CyraNor
{
    public enum LogSpeedType
    {
        Normal,
        Fast
    }
}
