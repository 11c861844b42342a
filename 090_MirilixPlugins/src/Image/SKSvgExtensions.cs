/*
 * Rasterizes an SVG picture at a requested pixel size, scaling each axis separately so the SVG
 * canvas fills the target exactly. ToSKBitmap draws into a new transparent bitmap, while ToSKImage
 * has SkiaSharp render the picture straight into an image.
 */
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Desktop;

namespace Mirilix.Plugins.Image
{
    public static class SKSvgExtensions
    {
        public static SKBitmap ToSKBitmap(this SKSvg svg, SKSize size)
        {
            var result = new SKBitmap((int) size.Width, (int) size.Height, false);

            // A 24x24 canvas drawn at 48x32 gives scaleX 2 and scaleY about 1.33, so the aspect
            // ratio is not kept.
            var scaleX = size.Width/svg.CanvasSize.Width;
            var scaleY = size.Height/svg.CanvasSize.Height;
            var matrix = SKMatrix.MakeScale(scaleX, scaleY);

            using (var canvas = new SKCanvas(result))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.DrawPicture(svg.Picture, ref matrix);
            }

            return result;
        }

        public static SKImage ToSKImage(this SKSvg svg, SKSizeI size)
        {
            var scaleX = size.Width / svg.CanvasSize.Width;
            var scaleY = size.Height / svg.CanvasSize.Height;
            var matrix = SKMatrix.MakeScale(scaleX, scaleY);

            return SKImage.FromPicture(svg.Picture, size, matrix);
        }
    }
}
