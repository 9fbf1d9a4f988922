/*
 * Enumerates special-value modes: No, or an equals, greater-than or less-than trigger.
 */
namespace CyraNor
{
    public enum UseSpecialValueType
    {
        No,
        EqualsTrigger,
        GreaterThanTrigger,
        LessThanTrigger
    }
}
