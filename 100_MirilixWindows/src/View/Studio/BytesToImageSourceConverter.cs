/*
 * Turns a byte array into a frozen BitmapImage for bindings. Any input that is not a byte array,
 * or that fails to decode, yields DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Mirilix.Windows.View.Studio
{
    public class BytesToImageSourceConverter : IValueConverter
    {
        public static readonly BytesToImageSourceConverter Default = new BytesToImageSourceConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte[] bytes)
            {
                try
                {
                    using (var stream = new MemoryStream(bytes))
                    {
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();

                        // OnLoad makes EndInit read the whole stream, so the image is still usable
                        // after the using block disposes the MemoryStream.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = stream;

                        bitmap.EndInit();
                        // Freezing makes the bitmap read-only, which lets it be used from threads
                        // other than the one that created it.
                        bitmap.Freeze();

                        return bitmap;
                    }
                }
                catch (Exception)
                {
                    // Decoding errors are swallowed so a bad image leaves the binding unset
                    // instead of throwing.
                    return DependencyProperty.UnsetValue;
                }
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
