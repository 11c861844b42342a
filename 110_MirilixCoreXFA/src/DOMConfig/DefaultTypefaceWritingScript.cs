/*
 * Thirteen writing scripts with explicit values 0 to 12, Star first and the rest in alphabetical
 * order. The explicit numbers keep each value fixed even if members are reordered.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum DefaultTypefaceWritingScript
    {
        Star = 0,
        Arabic = 1,
        Cyrillic = 2,
        EastEuropeanRoman = 3,
        Greek = 4,
        Hebrew = 5,
        Japanese = 6,
        Korean = 7,
        Roman = 8,
        SimplifiedChinese = 9,
        Thai = 10,
        TraditionalChinese = 11,
        Vietnamese = 12,
    };
}
