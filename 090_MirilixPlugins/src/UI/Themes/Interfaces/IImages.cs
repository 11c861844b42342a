/*
 * Exposes the theme bitmaps for the check mark and filter glyphs.
 */
namespace Mirilix.Plugins.UI.Themes.Interfaces
{
    using System.Drawing;

    public interface IImages
    {
        Bitmap CheckMark { get; }

        Bitmap Filter { get; }
    }
}
