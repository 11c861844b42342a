namespace Mirilix.Windows.UI.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows;
    using System.Windows.Media;

    using Mirilix.Windows.UI.Themes;

    /// <summary>
    /// Converter that takes a theme color name as its parameter and returns the matching color of the current
    /// theme.
    /// </summary>
    public class ThemeToColorConverter : IValueConverter
    {
        /// <summary>Converts a value.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null" />, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The colour name comes only from the converter parameter. The bound value is never
            // read.
            var param = parameter?.ToString();
            // The theme is read on each call, so the result reflects the theme current at that
            // moment. A binding that is not re-evaluated keeps the earlier colour.
            var theme = BBTheme.Theme;

            // Names match case-sensitively and must equal the theme member names.
            // ThemeToSolidBrushConverter holds the same list, so a name added here needs adding
            // there too.
            switch (param)
            {
                case "BlackColor": return theme.BlackColor.ToWPF();
                case "MirilixBlueColor": return theme.MirilixBlueColor.ToWPF();
                case "ControlFillColor": return theme.ControlFillColor.ToWPF();
                case "ControlOutlineColor": return theme.ControlOutlineColor.ToWPF();
                case "GreenColor": return theme.GreenColor.ToWPF();
                case "IconColor": return theme.IconColor.ToWPF();
                case "ItemFocusedColor": return theme.ItemFocusedColor.ToWPF();
                case "ItemTintColor": return theme.ItemTintColor.ToWPF();
                case "LightBlueColor": return theme.LightBlueColor.ToWPF();
                case "LightGreenColor": return theme.LightGreenColor.ToWPF();
                case "LightGreyColor": return theme.LightGreyColor.ToWPF();
                case "DarkGreyColor": return theme.DarkGreyColor.ToWPF();
                case "LightRedColor": return theme.LightRedColor.ToWPF();
                case "PrimaryTextColor": return theme.PrimaryTextColor.ToWPF();
                case "RecessedUIColor": return theme.RecessedUIColor.ToWPF();
                case "RedColor": return theme.RedColor.ToWPF();
                case "UIBackgroundColor": return theme.UIBackgroundColor.ToWPF();
                case "UIForegroundColor": return theme.UIForegroundColor.ToWPF();
                case "WhiteColor": return theme.WhiteColor.ToWPF();
                // An unknown or null parameter gives Transparent instead of throwing, so a
                // misspelt name renders invisibly rather than failing.
                default: return Colors.Transparent;
            }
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
    }
}
