/*
 * One-way converter that applies a linear transform, value * Scale + Offset, to a double; Scale
 * defaults to 1 and Offset to 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Mirilix.Windows.View.Studio
{
    public class DoubleTransformConverter : IValueConverter
    {
        public double Scale
        {
            get;
            set;
        } = 1;

        public double Offset
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                // Example: with Scale 2 and Offset 5, a value of 10 becomes 25.
                return doubleValue * Scale + Offset;
            }

            // Only boxed doubles are converted; an int or a null gives UnsetValue.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
