/*
 * Maps numeric format choices to and from UI strings for a two-way binding. Convert renders a
 * NumberFormat with ToUIString. ConvertBack looks the string up in a table built once from those
 * same calls for Fractional, Normal and Automatic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.CustomColumns;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class NumericFormatValueConverter
    {
        /// <summary>
        /// Keys are the UI strings themselves, so a lookup succeeds only for text that exactly
        /// matches what Convert returns.
        /// </summary>
        private static readonly Dictionary<string, ACustomColumnNumeric.NumberFormat> _stringConversions = new Dictionary<string, ACustomColumnNumeric.NumberFormat>()
        {
            {ACustomColumnNumeric.NumberFormat.Fractional.ToUIString(), ACustomColumnNumeric.NumberFormat.Fractional },
            {ACustomColumnNumeric.NumberFormat.Normal.ToUIString(), ACustomColumnNumeric.NumberFormat.Normal },
            {ACustomColumnNumeric.NumberFormat.Automatic.ToUIString(), ACustomColumnNumeric.NumberFormat.Automatic }
        };

        private static ACustomColumnNumeric.NumberFormat FromUIString(string pString)
        {
            // Unrecognized strings fall back to Automatic instead of failing; a null string
            // throws, because Dictionary rejects null keys.
            if (!_stringConversions.TryGetValue(pString, out var val))
            {
                return ACustomColumnNumeric.NumberFormat.Automatic;
            }
            return val;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws on this unboxing cast.
            return ((ACustomColumnNumeric.NumberFormat)value).ToUIString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FromUIString((string)value);
        }
    }
}
