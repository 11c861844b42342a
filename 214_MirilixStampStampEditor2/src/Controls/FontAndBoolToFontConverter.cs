/*
 * Combines a "standard" flag and a font value into one font object for a font picker, and splits a
 * picked font back into a flag and a font.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;

using Mirilix.Stamp.StampElements;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class FontAndBoolToFontConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If the flag is unset, the code skips the standard-font branch and falls through to
            // the raw-font path.
            if (values[0] != DependencyProperty.UnsetValue)
            {
                bool isStandard = (bool)values[0];

                if (isStandard)
                {
                    StandardFontFamily ret = values[1] as StandardFontFamily;
                    if (ret == null)
                    {
                        // A value that is not already a standard font is rebuilt from its text
                        // form, for example a plain font-name string.
                        ret = StandardFontFamily.FromFontName(values[1].ToString());
                    }

                    return ret;
                }
            }

            // Any value that is not a FontFamily gives null here.
            FontFamily retraw = values[1] as FontFamily;
            return retraw;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // A standard font maps back to the flag true. Any other selection, such as a system
            // font, gives false and passes the value through unchanged.
            StandardFontFamily std = value as StandardFontFamily;
            if (std != null)
            {
                return new object[] { true, std };
            }
            return new object[] { false, value };
        }
    }
}
