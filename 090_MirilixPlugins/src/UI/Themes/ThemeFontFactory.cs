/*
 * Builds System.Drawing fonts in one fixed family at set point sizes. Each call returns a new Font
 * that the caller owns and must dispose.
 */
namespace Mirilix.Plugins.UI.Themes
{
    using System.Drawing;
    using Interfaces;

    internal class ThemeFontFactory : IThemeFontFactory
    {
        private const string FontName = "Roboto";

        /// <summary>
        /// The body size of 9 points feeds CreateBodyFont(), CreateBoldBodyFont() and
        /// CreateUnderlineFont().
        /// </summary>
        public float DefaultBodySize => 9;

        public Font CreateBodyFont()
        {
            return CreateBodyFont(DefaultBodySize);
        }

        public Font CreateBodyFont(float size)
        {
            return new Font(FontName, size);
        }

        public Font CreateBoldBodyFont()
        {
            return CreateBoldFont(DefaultBodySize);
        }

        public Font CreateBoldFont(float size)
        {
            return new Font(FontName, size, FontStyle.Bold);
        }

        /// <summary>
        /// Uses 11 points rather than the 9-point body size; CreateBoldBodyFont gives bold text at
        /// 9.
        /// </summary>
        public Font CreateBoldFont()
        {
            return new Font(FontName, 11f, FontStyle.Bold);
        }

        /// <summary>
        /// The caption font is 8 points and the menu font 10, both regular.
        /// </summary>
        public Font CreateCaptionFont()
        {
            return new Font(FontName, 8);
        }

        public Font CreateMenuFont()
        {
            return new Font(FontName, 10);
        }

        public Font CreateUnderlineFont()
        {
            return new Font(FontName, DefaultBodySize, FontStyle.Underline);
        }
    }
}
