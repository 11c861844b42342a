// Stand-in for SkiaSharp.Views.WPF.WPFExtensions (package SkiaSharp.Views.WPF, not served here): only the
// members the project calls. Converts SkiaSharp images to WPF bitmaps.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SkiaSharp.Views.WPF
{
    public static class WPFExtensions
    {
        /// <summary>Copies the image's pixels into a new 96 DPI premultiplied BGRA bitmap of the same size.</summary>
        public static WriteableBitmap ToWriteableBitmap(this SKImage skiaImage)
        {
            var bitmap = new WriteableBitmap(skiaImage.Width, skiaImage.Height, 96, 96, PixelFormats.Pbgra32, null);
            bitmap.Lock();
            try
            {
                // WPF's Pbgra32 layout is BGRA in memory, premultiplied.
                var info = new SKImageInfo(skiaImage.Width, skiaImage.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                using (var pixmap = new SKPixmap(info, bitmap.BackBuffer, bitmap.BackBufferStride))
                {
                    skiaImage.ReadPixels(pixmap, 0, 0);
                }

                bitmap.AddDirtyRect(new Int32Rect(0, 0, skiaImage.Width, skiaImage.Height));
            }
            finally
            {
                bitmap.Unlock();
            }

            return bitmap;
        }
    }
}
