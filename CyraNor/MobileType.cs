/*
 * Enumerates mobile platforms; Unknown (0) is also the default value.
 */
namespace CyraNor
{
    public enum MobileType
    {
        Unknown,
        Android,
        IOS
    }
}
