namespace Mirilix.Windows.UI.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    /// <summary>
    /// Converter that takes a set of values and returns the first one as a double.
    /// </summary>
    public class UniformSizeConverter : IMultiValueConverter
    {
        /// <summary>Converts a value.</summary>
        /// <param name="values">
        /// The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces.
        /// </param>
        /// <param name="targetType">
        /// The type of the binding target property.
        /// </param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns
        /// null, the null value is used.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty value set yields 0.
            if (values.Length == 0)
            {
                return 0.0;
            }

            // Only the first value is read. The remaining MultiBinding sources are not read, but a
            // change in any of them still re-runs this conversion.
            var testType = values.First();

            // Int and float are widened to double. Any other type, including null or
            // DependencyProperty.UnsetValue, falls through to 0.
            if (testType is int)
            {
                int val = (int)testType;
                return (double)val;
            }
            else if (testType is float)
            {
                float val = (float)testType;
                return (double)val;
            }
            else if (testType is double)
            {
                double val = (double)testType;
                return val;
            }

            return 0.0;
        }

        /// <summary>
        /// Not implemented at this time.
        /// </summary>
        /// <param name="value">Not implemented at this time.</param>
        /// <param name="targetTypes">Not implemented at this time.</param>
        /// <param name="parameter">Not implemented at this time.</param>
        /// <param name="culture">Not implemented at this time.</param>
        /// <returns>Not implemented at this time.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
