using System.Drawing;
using SkiaSharp;
using SKColor = SkiaSharp.SKColor;
using SKPaint = SkiaSharp.SKPaint;

namespace DradeZa.PDFGraphicsWin.Skia
{
	/// <summary>
	/// Static constructors for commonly used SKPaint objects.
	/// </summary>
	public static class SKPaints
    {

		/// <summary>
		/// Paint Color White.
		/// </summary>
		public static SKPaint White { get; }

        /// <summary>
        /// Used when compositing a removal signature image.
        /// </summary>
        public static SKPaint BlendDifference { get; }

        /// <summary>
        /// Paint using the inverse of the preferred snap color.
        /// </summary>
        public static SKPaint SnapColor { get; }

        static SKPaints()
        {
            White = new SKPaint
			{
				Color = SKColors.White
			};
			BlendDifference = new SKPaint
			{
				BlendMode = SKBlendMode.Difference
			};

            SnapColor = new SKPaint();
            // Subscribed once for the process lifetime, so SnapColor follows preference changes.
            APreferences.Keg.OnPreferencesUpdated += UpdateSnapColor;
            UpdateSnapColor();
        }

        static void UpdateSnapColor()
        {
            // The colour bits are inverted and alpha is forced to 255, so the snap colour is
            // always fully opaque.
            var col = (uint) APreferences.Keg.SnapColor.ToArgb();
            SnapColor.Color = new SKColor(~col | 0xFF000000);
        }
	}
}
