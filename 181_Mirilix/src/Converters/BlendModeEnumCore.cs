/*
 * Numbers each blend mode that a stamp or subjob can carry.
 */
namespace Mirilix.Converters
{
    public enum BlendModeEnumCore
    {
        /// <summary>
        /// None (-1) means no override: SingleConversion copies its stored blend mode into newly
        /// assigned JobOptions only when it is not None.
        /// </summary>
        None = -1,
        Normal = 0,
        Multiply = 1,
        Screen = 2,
        Overlay = 3,
        Darken = 4,
        Lighten = 5,
        ColorDodge = 6,
        ColorBurn = 7,
        HardLight = 8,
        SoftLight = 9,
        Difference = 10,
        Exclusion = 11,
        Luminosity = 12,
        Hue = 13,
        Saturation = 14,
        Color = 15,
    }
}
