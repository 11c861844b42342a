using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Mirilix.Windows.UI.WPF.Converters
{
    /// <summary>
    /// Turns a System.Drawing image into a frozen BitmapImage (through a PNG copy, so transparency
    /// is kept). Null, or anything that is not an image, gives null.
    /// </summary>
    public class ImageToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is System.Drawing.Image image))
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;

                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the image during EndInit, so the stream can be disposed after.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                bitmap.Freeze();

                return bitmap;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
