using System;
using System.Globalization;

namespace Mirilix.Windows.UI.WinForms.Converters
{
    /// <summary>
    /// Represents a value converter, which converts a bindable value to another value.
    /// </summary>
    public interface IValueConverterWinForms
    {
        /// <summary>
        /// Convert source value.
        /// </summary>
        /// <returns>Converted value.</returns>
        /// <param name="value">Source value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Converter parameter.</param>
        /// <param name="culture">Culture info to be used in conversion.</param>
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Convert a <paramref name="value"/> which was converted before.
        /// </summary>
        /// <remarks>Used to convert back a value, which were converted with <see cref="Convert(object,System.Type,object,System.Globalization.CultureInfo)"/>.</remarks>
        /// <returns>Source value.</returns>
        /// <param name="value">Test value to save.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Converter parameter.</param>
        /// <param name="culture">Culture info to be used in conversion.</param>
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
