/*
 * Internal enum of section fill styles: Const (0) and Gradient (1).
 */
namespace CyraNor
{
    enum SectionFillType
    {
        Const,
        Gradient
    }
}
