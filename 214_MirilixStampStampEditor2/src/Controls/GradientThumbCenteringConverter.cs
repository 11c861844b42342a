/*
 * Shifts a coordinate back by 3 for display and forward by 3 on the way back, so 50 shows as 47
 * and 47 returns as 50.
 */
using System;
using System.Windows.Data;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class GradientThumbCenteringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value - 3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value + 3;
        }
    }
}
