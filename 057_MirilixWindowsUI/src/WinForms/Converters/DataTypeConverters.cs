/*
 * Value converters for bindings. BoolToValueConverter maps a boolean to one of two fixed values
 * and cannot convert back. ColorConverter converts between BBColor and System.Drawing.Color in
 * both directions through their ARGB integer.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.UI.WinForms.Converters
{
    public class BoolToValueConverter<T> : IValueConverterWinForms
    {
        /// <summary>
        /// Both values default to default(T), for example null for reference types, so omitting
        /// both arguments makes both branches return the same value.
        /// </summary>
        public BoolToValueConverter(T pTrue = default(T), T pFalse = default(T))
        {
            True = pTrue;
            False = pFalse;
        }

        public T True { get; }
        public T False { get; }

        public object Convert(object value, Type targetType, 
            object parameter, CultureInfo culture)
        {
            // The value is unboxed to bool, so a null or non-bool input throws instead of choosing
            // False.
            return (bool)value ? True : False;
        }

        public object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ColorConverter : IValueConverterWinForms
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return System.Drawing.Color.FromArgb(((BBColor)value).ToArgb());
        }

        /// <summary>
        /// This is a direct cast, so the value must be a System.Drawing.Color.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return BBColor.FromArgb(((System.Drawing.Color)value).ToArgb());
        }
    }
}
