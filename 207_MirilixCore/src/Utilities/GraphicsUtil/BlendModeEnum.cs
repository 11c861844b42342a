namespace Mirilix.Core.Utilities.GraphicsUtil;

/// <summary>
/// Normal is an alias of Compatible, both 0. Later members number themselves from Multiply = 1 to
/// Color = 15, so insert only at the end.
/// </summary>
public enum BlendModeEnum
{
    Compatible = 0,
    Normal = Compatible,
    Multiply = 1,
    Screen,
    Overlay,
    Darken,
    Lighten,
    ColorDodge,
    ColorBurn,
    HardLight,
    SoftLight,
    Difference,
    Exclusion,
    Luminosity,
    Hue,
    Saturation,
    Color,
    None = -1, LighterColor = 16, DarkerColor = 17 // None (no blend set) as in BlendModeEnumCore; the two non-separable "color" modes that inverted dimming swaps Lighten/Darken for
}
