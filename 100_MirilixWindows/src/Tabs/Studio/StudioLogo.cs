using System.Drawing;
using Mirilix.Core.Image;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.Themes;
using SkiaSharp;

namespace Mirilix.Windows.Tabs.Studio {
    /// <summary>
    /// The Studio logo of the panel's welcome screen, drawn from the themed logo image
    /// (StudioImages.StudioLogo).
    /// </summary>
    internal static class StudioLogo {
        private const int LogoSize = 96;
        private const int Margin = 16;

        private static readonly BitmapImages LightLogos = new BitmapImages(new LightSKSvgImages(), new SKSizeI(LogoSize, LogoSize));
        private static readonly BitmapImages DarkLogos = new BitmapImages(new DarkSKSvgImages(), new SKSizeI(LogoSize, LogoSize));

        /// <summary>
        /// Draws the logo centred in pWidth, a margin below pLocation: the dark theme's logo when
        /// the fore colour is light (a dark panel), the light theme's otherwise. With
        /// pDrawProductName the product name is written under it in the fore colour.
        /// </summary>
        public static void DrawWelcomeLogo(Graphics pGraphics, Point pLocation, Color pForeColor, int pWidth, bool pDrawProductName) {
            Bitmap logo = (pForeColor.GetBrightness() > 0.5f ? DarkLogos : LightLogos).GetImage(StudioImages.StudioLogo);

            int top = pLocation.Y + Margin;
            if (logo != null) {
                pGraphics.DrawImage(logo, pLocation.X + (pWidth - logo.Width) / 2, top, logo.Width, logo.Height);
                top += logo.Height + Margin / 2;
            }

            if (!pDrawProductName)
                return;

            using (var font = new Font(SystemFonts.DefaultFont.FontFamily, 14f, FontStyle.Bold))
            using (var brush = new SolidBrush(pForeColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center }) {
                pGraphics.DrawString(CoreLoc.Regional.StrMirilixStudio, font, brush, new RectangleF(pLocation.X, top, pWidth, font.Height * 2), format);
            }
        }
    }
}
