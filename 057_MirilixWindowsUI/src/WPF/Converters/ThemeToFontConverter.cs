namespace Mirilix.Windows.UI.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Mirilix.Windows.UI.Themes;

    /// <summary>
    /// Converter that takes a font type name as its parameter and returns the matching font size of the current
    /// theme in WPF units.
    /// </summary>
    public class ThemeToFontConverter : IValueConverter
    {
        // WPF unit size
        // https://msdn.microsoft.com/en-us/library/system.windows.frameworkelement.fontsize(v=vs.110).aspx
        private static double PT_DENOMINATOR = 72;

        // WPF native (96 DPI); we need to do WPFUnit / WPFUNIT_DENOMINATOR where
        // WPFUnit = FontSize * DPI to preserve sizing across different DPI displays
        // from macbook retina to XPS 15, etc.
        // BT-18478
        private static double WPFUNIT_DENOMINATOR = 96;

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only double targets such as FontSize are served. UnsetValue makes the binding fall
            // back to its FallbackValue or the property default.
            if (targetType != typeof(double))
            {
                return DependencyProperty.UnsetValue;
            }

            // The parameter is lower-cased, so "Menu" and "menu" match. A null parameter means
            // body text.
            string fontType = parameter?.ToString().ToLower() ?? "body";
            // This converts points to WPF device-independent units (1/96 inch): size / 72 * 96.
            // For example, 9 pt becomes 12 and 12 pt becomes 16.
            return GetFontSize(fontType) / PT_DENOMINATOR * WPFUNIT_DENOMINATOR;
        }

        /// <summary>
        /// Not implemented at this time.
        /// </summary>
        /// <param name="value">Not implemented at this time.</param>
        /// <param name="targetType">Not implemented at this time.</param>
        /// <param name="parameter">Not implemented at this time.</param>
        /// <param name="culture">Not implemented at this time.</param>
        /// <returns>Not implemented at this time.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the font size for the provided parameter.
        /// </summary>
        /// <param name="fontType">The type of text.</param>
        /// <returns>The corresponding font size.</returns>
        private static float GetFontSize(string fontType)
        {
            // Any unrecognised type, including a misspelt one, falls back to the body size.
            switch (fontType)
            {
                case "bold": return BBTheme.Theme.FontFactory.BoldSize;
                case "menu": return BBTheme.Theme.FontFactory.MenuSize;
                case "caption": return BBTheme.Theme.FontFactory.CaptionSize;
                default: return BBTheme.Theme.FontFactory.BodySize;
            }
        }
    }
}
