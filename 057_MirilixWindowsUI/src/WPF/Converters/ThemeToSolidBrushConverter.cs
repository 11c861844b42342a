namespace Mirilix.Windows.UI.WPF.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Globalization;

    using Mirilix.Windows.UI.Themes;

    /// <summary>
    /// Converter that takes a theme color name as its parameter and returns a solid brush of the matching color of
    /// the current theme.
    /// </summary>
    public class ThemeToSolidBrushConverter : IValueConverter
    {
        /// <summary>Converts a value.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null" />, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The colour name comes only from the converter parameter. The bound value is ignored.
            var param = parameter?.ToString();
            // The theme is read on every call. Existing brushes keep their colour until the
            // binding re-evaluates.
            var theme = BBTheme.Theme;

            // Each match builds a new, unfrozen SolidColorBrush, so no brush instance is shared
            // between targets. Keep these names in step with ThemeToColorConverter.
            switch (param)
            {
                case "BlackColor": return new SolidColorBrush(theme.BlackColor.ToWPF());
                case "MirilixBlueColor": return new SolidColorBrush(theme.MirilixBlueColor.ToWPF());
                case "ControlFillColor": return new SolidColorBrush(theme.ControlFillColor.ToWPF());
                case "ControlOutlineColor": return new SolidColorBrush(theme.ControlOutlineColor.ToWPF());
                case "GreenColor": return new SolidColorBrush(theme.GreenColor.ToWPF());
                case "IconColor": return new SolidColorBrush(theme.IconColor.ToWPF());
                case "ItemFocusedColor": return new SolidColorBrush(theme.ItemFocusedColor.ToWPF());
                case "ItemTintColor": return new SolidColorBrush(theme.ItemTintColor.ToWPF());
                case "LightBlueColor": return new SolidColorBrush(theme.LightBlueColor.ToWPF());
                case "LightGreenColor": return new SolidColorBrush(theme.LightGreenColor.ToWPF());
                case "LightGreyColor": return new SolidColorBrush(theme.LightGreyColor.ToWPF());
                case "DarkGreyColor": return new SolidColorBrush(theme.DarkGreyColor.ToWPF());
                case "LightRedColor": return new SolidColorBrush(theme.LightRedColor.ToWPF());
                case "PrimaryTextColor": return new SolidColorBrush(theme.PrimaryTextColor.ToWPF());
                case "RecessedUIColor": return new SolidColorBrush(theme.RecessedUIColor.ToWPF());
                case "RedColor": return new SolidColorBrush(theme.RedColor.ToWPF());
                case "UIBackgroundColor": return new SolidColorBrush(theme.UIBackgroundColor.ToWPF());
                case "UIForegroundColor": return new SolidColorBrush(theme.UIForegroundColor.ToWPF());
                case "WhiteColor": return new SolidColorBrush(theme.WhiteColor.ToWPF());
                // Brushes.Transparent is a shared frozen brush, unlike those built above, so a
                // target cannot modify it. An unknown or null name ends here.
                default: return Brushes.Transparent;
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
