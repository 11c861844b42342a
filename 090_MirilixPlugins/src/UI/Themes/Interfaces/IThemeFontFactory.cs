/*
 * Creates theme fonts for body, bold, caption, menu and underlined text, with an optional point
 * size for the body and bold fonts.
 */
namespace Mirilix.Plugins.UI.Themes.Interfaces
{
    using System.Drawing;

    public interface IThemeFontFactory
    {
        float DefaultBodySize
        {
            get;
        }

        Font CreateBodyFont(float size);

        Font CreateBodyFont();

        Font CreateBoldFont(float size);

        Font CreateBoldFont();

        Font CreateCaptionFont();

        Font CreateMenuFont();

        Font CreateUnderlineFont();

        Font CreateBoldBodyFont();
    }
}
