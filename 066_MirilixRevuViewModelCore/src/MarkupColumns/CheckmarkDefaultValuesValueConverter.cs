/*
 * Maps checkmark states to and from their UI strings for a two-way binding. Convert turns a
 * CheckmarkValue into its UI string. ConvertBack looks the string up in a table built once from
 * the same ToUIString calls, so only the strings that Convert produces map back exactly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.CustomColumns;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class CheckmarkDefaultValuesValueConverter
    {
        /// <summary>
        /// Built once at type initialization with two entries, Checked and Unchecked, each keyed by
        /// its UI string.
        /// </summary>
        private static readonly Dictionary<string, CustomColumnCheckmark.CheckmarkValue> _stringConversions = new Dictionary<string, CustomColumnCheckmark.CheckmarkValue>() 
        { 
            {CustomColumnCheckmark.CheckmarkValue.Checked.ToUIString(), CustomColumnCheckmark.CheckmarkValue.Checked},
            {CustomColumnCheckmark.CheckmarkValue.Unchecked.ToUIString(), CustomColumnCheckmark.CheckmarkValue.Unchecked}
        };

        private static CustomColumnCheckmark.CheckmarkValue FromUIString(string pString)
        {
            // Any string not in the table falls back to Unchecked instead of failing; a null
            // string throws, because Dictionary rejects null keys.
            if (!_stringConversions.TryGetValue(pString, out var val))
            {
                return CustomColumnCheckmark.CheckmarkValue.Unchecked;
            }
            return val;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws on this unboxing cast.
            return ((CustomColumnCheckmark.CheckmarkValue)value).ToUIString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FromUIString((string)value);
        }
    }
}
