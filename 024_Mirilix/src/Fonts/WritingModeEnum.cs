/*
 * Text direction for a font; Horizontal, being zero, is the enum's default value.
 */
namespace Mirilix.Fonts
{
    public enum WritingModeEnum
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
