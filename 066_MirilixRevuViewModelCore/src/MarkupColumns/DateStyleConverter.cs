/*
 * Converts a date DefaultStyle to its localized caption and back: Convert calls ToUIString, and
 * ConvertBack looks the caption up in a static table built once from the same captions.
 */
using System;
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.CustomColumns;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class DateStyleConverter
    {
        /// <summary>
        /// Only None, Current and Custom are keyed, so DateCreated converts to its caption, but
        /// that caption converts back to None.
        /// </summary>
        private static readonly Dictionary<string, CustomColumnDate.DefaultStyle> _stringConversions =
            new Dictionary<string, CustomColumnDate.DefaultStyle>()
            {
                { CustomColumnDate.DefaultStyle.None.ToUIString(),        CustomColumnDate.DefaultStyle.None },
                { CustomColumnDate.DefaultStyle.Current.ToUIString(),     CustomColumnDate.DefaultStyle.Current },
                { CustomColumnDate.DefaultStyle.Custom.ToUIString(),      CustomColumnDate.DefaultStyle.Custom }
            };

        private static CustomColumnDate.DefaultStyle FromUIString(string pString)
        {
            if (!_stringConversions.TryGetValue(pString, out CustomColumnDate.DefaultStyle style))
            {
                // Any caption missing from the table, including unknown text, yields None instead
                // of failing.
                return CustomColumnDate.DefaultStyle.None;
            }
            return style;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((CustomColumnDate.DefaultStyle)value).ToUIString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
              System.Globalization.CultureInfo culture)
        {
            return FromUIString((string)value);
        }
    }
}
