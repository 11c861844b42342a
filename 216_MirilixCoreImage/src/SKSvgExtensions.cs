/*
 * Renders a loaded SVG picture at a target size, into either an SKBitmap or an SKImage, by scaling
 * its canvas size to that size on each axis.
 */
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Core.Image
{
    public static class SKSvgExtensions
    {
        /// <summary>
        /// Convert to SKBitmap.
        /// </summary>
        public static SKBitmap ToSKBitmap(this SKSvg svg, SKSize size)
        {
            // The dimensions are truncated to int for the bitmap, so 24.7 becomes 24 pixels while
            // the scale below still uses 24.7.
            var bitmap = new SKBitmap((int)size.Width, (int)size.Height);
            // A 24 by 24 canvas drawn at 48 by 48 gives a scale of 2 on each axis.
            var widthScale = size.Width / svg.CanvasSize.Width;
            var heightScale = size.Height / svg.CanvasSize.Height;
            var matrix = SKMatrix.MakeScale(widthScale, heightScale);

            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.DrawPicture(svg.Picture, ref matrix);
            }

            return bitmap;
        }

        /// <summary>
        /// Covert to SKImage
        /// </summary>
        /// <param name="svg">SKSvg</param>
        /// <param name="size">Size of the image.</param>
        /// <returns>An image.</returns>
        public static SKImage ToSKImage(this SKSvg svg, SKSizeI size)
        {
            // SKSizeI width divided by the float canvas width is float division, so 16 over a 24
            // canvas gives about 0.667, not 0.
            var widthScale = size.Width / svg.CanvasSize.Width;
            var heightScale = size.Height / svg.CanvasSize.Height;
            var matrix = SKMatrix.MakeScale(widthScale, heightScale);
            return SKImage.FromPicture(svg.Picture, size, matrix);
        }
    }
}
