using System.Drawing;

namespace Mirilix.Windows.UI.Themes.Interfaces
{
    /// <summary>
    /// Holds both WinForms fonts and WPF font members. Every Create method returns a
    /// System.Drawing.Font, which is IDisposable, so the caller disposes it. This includes the
    /// caption and menu fonts, although their notes do not say so.
    /// </summary>
    public interface IThemeFontFactory
    {
        /// <summary>
        /// Body font size
        /// </summary>
        float BodySize { get; }

        /// <summary>
        /// Bold font size
        /// </summary>
        float BoldSize { get; }

        /// <summary>
        /// Caption font size
        /// </summary>
        float CaptionSize { get; }

        /// <summary>
        /// Menu font size
        /// </summary>
        float MenuSize { get; }

        /// <summary>
        /// Font created for WPF using this theme
        /// </summary>
        System.Windows.Media.FontFamily MediaFontFamily { get; }

        /// <summary>
        /// Glyph typeface created for the font matching this theme
        /// </summary>
        System.Windows.Media.Typeface GlyphTypeface { get; }

        /// <summary>
        /// Creates the body font used by this theme. Must be disposed after use.
        /// </summary>
        /// <param name="size">Font size</param>
        /// <returns>The body font</returns>
        Font CreateBodyFont(float size);

        /// <summary>
        /// Creates the body font used by this theme using the standard size. Must be disposed after use.
        /// </summary>
        /// <returns>The body font</returns>
        Font CreateBodyFont();

        /// <summary>
        /// Creates the bold body font used by this theme using the standard size. Must be disposed after use.
        /// </summary>
        /// <returns>The bold body font</returns>
        Font CreateBoldBodyFont();

        /// <summary>
        /// Creates the bold font used by this theme. Must be disposed after use.
        /// </summary>
        /// <param name="size">Font size</param>
        /// <returns>The bold font</returns>
        Font CreateBoldFont(float size);

        /// <summary>
        /// Creates the bold font used by this theme using the standard size. Must be disposed after use.
        /// </summary>
        /// <returns>The bold font</returns>
        Font CreateBoldFont();

        /// <summary>
        /// Creates the caption font including caption size, typically used with low resolution displays.
        /// </summary>
        /// <returns>The caption font</returns>
        Font CreateCaptionFont();

        /// <summary>
        /// Creates the menu font including menu size, which may be the same as caption size.
        /// </summary>
        /// <returns>The menu font</returns>
        Font CreateMenuFont();

        /// <summary>
        /// Creates the underline font used by this theme. Must be disposed after use.
        /// </summary>
        /// <returns>The underline font</returns>
        Font CreateUnderlineFont();
    }

}
