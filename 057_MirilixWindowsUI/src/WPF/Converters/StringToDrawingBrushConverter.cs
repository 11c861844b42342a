namespace Mirilix.Windows.UI.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Converts a named key to a drawing brush.
    /// </summary>
    public class StringToDrawingBrushConverter : IValueConverter
    {
        /// <summary>
        /// The default translator.
        /// </summary>
        public static readonly StringToDrawingBrushConverter Default = new StringToDrawingBrushConverter();

        /// <summary>
        /// Translates a brush key into a brush.
        /// </summary>
        /// <param name="value">The brush key.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameters.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The selected brush resource.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An incoming DrawingBrush is passed through unchanged, so a binding can supply either
            // a ready brush or a resource key.
            if (value is DrawingBrush)
            {
                return value;
            }
            else if (value is string strValue && !string.IsNullOrEmpty(strValue))
            {
                try
                {
                    // FindResource throws when the key is not found. The cast gives null when the
                    // resource exists but is not a DrawingBrush.
                    var anyThemeBrush = Application.Current.FindResource(strValue) as DrawingBrush;

                    return anyThemeBrush;
                }
                catch
                {
                    // ignore - BT-26916
                    return null;
                }
            }

            // Null, empty strings and any other value type all yield null rather than a brush.
            return null;
        }

        /// <summary>
        /// Not Implemented.
        /// </summary>
        /// <param name="value">Not Implemented.</param>
        /// <param name="targetType">Not Implemented.</param>
        /// <param name="parameter">Not Implemented.</param>
        /// <param name="culture">Not Implemented.</param>
        /// <returns>Not Implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
