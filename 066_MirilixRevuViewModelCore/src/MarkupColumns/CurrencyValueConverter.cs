/*
 * Converts Currency values to localized captions and back: Convert calls ToUIString, and
 * ConvertBack looks the caption up in a static table built from the same ToUIString results. The
 * table is filled once, on first use of the type, so its keys are the captions returned at that
 * moment.
 */
using System;
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.CustomColumns;

using static Mirilix.Revu.Model.Core.CustomColumns.ACustomColumnNumeric;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class CurrencyValueConverter
    {
        /// <summary>
        /// Keys must be distinct; if two currencies produced the same caption, the initializer's
        /// Add would throw and the type would fail to initialize.
        /// </summary>
        private static readonly Dictionary<string, Currency> _stringConversions =
            new Dictionary<string, Currency>()
            {
                { Currency.Dollar.ToUIString(),   Currency.Dollar },
                { Currency.Franc.ToUIString(),    Currency.Franc },
                { Currency.Guilder.ToUIString(),  Currency.Guilder },
                { Currency.Krona.ToUIString(),    Currency.Krona },
                { Currency.Lira.ToUIString(),     Currency.Lira },
                { Currency.Peseta.ToUIString(),   Currency.Peseta },
                { Currency.Pound.ToUIString(),    Currency.Pound },
                { Currency.Wan.ToUIString(),      Currency.Wan },
                { Currency.Yen.ToUIString(),      Currency.Yen },
                { Currency.Deutschmark.ToUIString(), Currency.Deutschmark },
                { Currency.Euro.ToUIString(),     Currency.Euro }
            };

        private static Currency FromUIString(string pString)
        {
            if (!_stringConversions.TryGetValue(pString, out Currency currency))
            {
                // Unrecognized text falls back to Dollar instead of failing, so a caption such as
                // "abc" converts back to Currency.Dollar.
                return Currency.Dollar;
            }
            return currency;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Currency)value).ToUIString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
              System.Globalization.CultureInfo culture)
        {
            return FromUIString((string)value);
        }
    }
}
