using System;
using System.Windows.Data;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    /// <summary>
    /// Used to extract the Top thickness from a Thickness object and
    /// convert it to a double value.
    /// </summary>
    public class ThicknessToDoubleConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Used to extract the Top thickness from a Thickness object and
        /// convert it to a double value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Top is read, so differing side thicknesses collapse to one value. A
            // non-Thickness value throws on the cast.
            return ((System.Windows.Thickness)value).Top;
        }

        /// <summary>
        /// Used to convert a double value into a Thickness object.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
          // ThicknessConverter accepts a number or a string; a single value applies to all four
          // sides, so "2" becomes a uniform Thickness of 2. Input it cannot parse throws instead
          // of returning a binding error value.
          System.Windows.ThicknessConverter converter = new System.Windows.ThicknessConverter();
        System.Windows.Thickness thickness = (System.Windows.Thickness) converter.ConvertFrom(value);
        return thickness;
        }

        #endregion

    }
}
