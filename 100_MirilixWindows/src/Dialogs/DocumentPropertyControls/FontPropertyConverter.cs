/*
 * Turns a multi-binding's values into a list of labelled lines, pairing each non-null value with a
 * localized label by position: type, encoding, actual font, then actual type. Null values are
 * skipped, so the list can be shorter than the inputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;

using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.DocumentPropertyControls
{
    internal class FontPropertyConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var list = new List<string>();
            string[] labels = new string[] {CoreLoc.Translated.StrTypeColon,
                                            CoreLoc.Translated.StrEncodingColon,
                                            CoreLoc.Translated.StrActualFont + ":",
                                            CoreLoc.Translated.StrActualType + ":"
                                            };
            // Labels are indexed by value position, so the binding must supply at most four
            // values, in label order.
            for (int i = 0; i < values.Length; ++i)
            {
                if (values[i] != null)
                {
                    // For values {"X", null}, only one line is produced: the type label, a space,
                    // then X.
                    list.Add(string.Format("{0} {1}", labels[i], values[i].ToString()));
                }
            }
            return list;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
