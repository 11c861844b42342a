// Stand-in for SkiaSharp.Views.Desktop.Extensions (package SkiaSharp.Views.Desktop.Common, not served
// here): only the members the project calls. Converts SkiaSharp images to System.Drawing bitmaps.
using System.Drawing;
using System.Drawing.Imaging;

namespace SkiaSharp.Views.Desktop
{
    public static class Extensions
    {
        /// <summary>Copies the image's pixels into a new 32-bit premultiplied ARGB bitmap of the same size.</summary>
        public static Bitmap ToBitmap(this SKImage skiaImage)
        {
            var bitmap = new Bitmap(skiaImage.Width, skiaImage.Height, PixelFormat.Format32bppPArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            try
            {
                // System.Drawing's 32bpp PArgb layout is BGRA in memory, premultiplied.
                var info = new SKImageInfo(bitmap.Width, bitmap.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                using (var pixmap = new SKPixmap(info, data.Scan0, data.Stride))
                {
                    skiaImage.ReadPixels(pixmap, 0, 0);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return bitmap;
        }

        /// <summary>The same colour as a SkiaSharp colour, alpha kept.</summary>
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor(color.R, color.G, color.B, color.A);
        }
    }
}
