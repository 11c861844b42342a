/*
 * Converts a bound value to a boolean by comparing its text with the converter parameter, and
 * converts true back into the enum member that the parameter names.
 */
using System;
using System.Windows.Data;

namespace Mirilix.Studio.Installer.CustomBA.Converters
{
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            string checkValue = value.ToString();
            string targetValue = parameter.ToString();

            // The comparison ignores case, so a parameter of "full" matches a value whose ToString
            // gives "Full".
            return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            // A value that is not a bool throws here, and Enum.Parse throws if the parameter names
            // no member of targetType.
            bool useValue = (bool)value;
            string targetValue = parameter.ToString();
            if (useValue)
                return Enum.Parse(targetType, targetValue);

            return null;
        }
    }
}
