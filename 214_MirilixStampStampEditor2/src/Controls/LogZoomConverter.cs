/*
 * Maps a linear slider value to a zoom factor as a power of two: 0 gives 1, 1 gives 2 and -1 gives
 * 0.5. The reverse conversion is not supported.
 */
using System;
using System.Windows.Data;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class LogZoomConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double ret = (double)value;
            return Math.Pow(2, ret);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
