/*
 * Converts DateTime values to and from text with a single exact format pattern and culture. The
 * default instance uses the invariant culture.
 */
using Mirilix.ComponentModel.Helpers;
using System;
using System.Globalization;

namespace Mirilix.ComponentModel
{
    public class DateTimeFormatter : IFormatter<DateTime>
    {
        public DateTimeFormatter(string pDateTimeFormat, CultureInfo pProvider)
        {
            DateTimeFormat = pDateTimeFormat;
            Provider = pProvider;
        }

        public string DateTimeFormat { get; }
        public CultureInfo Provider { get; }

        public virtual string Format(DateTime pValue)
        {
            // Formatting with the stored culture keeps the output independent of the thread's
            // current culture.
            return pValue.ToString(DateTimeFormat, Provider);
        }

        public virtual bool TryParse(string pText, out DateTime pValue)
        {
            // Parsing is exact with no styles: the text must match the pattern in full, with no
            // surrounding whitespace, and null text fails.
            return DateTime.TryParseExact(pText, DateTimeFormat, Provider, DateTimeStyles.None, out pValue);
        }

        public virtual bool TryParse(string pText, out DateTime pValue, out string pError)
        {
            if (!DateTime.TryParseExact(pText, DateTimeFormat, Provider, DateTimeStyles.None, out pValue))
            {
                // On failure pValue holds DateTime.MinValue, and the error quotes the rejected
                // text.
                pError = "pText value '" + pText + "' does not use valid format.";
                return false;
            }

            pError = null;
            return true;
        }

        public static readonly DateTimeFormatter Default = new DateTimeFormatter(StandardDateTimeFormat.ShortDate, CultureInfo.InvariantCulture);
    }
}
