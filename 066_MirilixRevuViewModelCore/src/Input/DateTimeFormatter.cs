/*
 * Converts DateTime values to and from text using one exact format string and one culture, both
 * fixed at construction; Default uses the short-date constant with the invariant culture. Format
 * and both TryParse overloads use that same format and provider. Parsing goes through
 * TryParseExact with no styles, so text in any other layout fails, including text with surrounding
 * whitespace.
 */
using System;
using System.Globalization;
using Mirilix.Revu.ViewModel.Core.Input.Helpers;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class DateTimeFormatter : IFormatter<DateTime>
    {

        public static readonly DateTimeFormatter Default 
            = new DateTimeFormatter(StandardDateTimeFormat.ShortDate, CultureInfo.InvariantCulture);

        public DateTimeFormatter(string pDateTimeFormat, CultureInfo pProvider)
        {
            DateTimeFormat = pDateTimeFormat;
            Provider = pProvider;
        }

        public string DateTimeFormat { get; }

        public CultureInfo Provider { get; }
        
        public virtual string Format(DateTime pValue)
        {
            return pValue.ToString(DateTimeFormat, Provider);
        }

        public virtual bool TryParse(string pText, out DateTime pValue)
        {
            return DateTime.TryParseExact(pText, DateTimeFormat, Provider, DateTimeStyles.None, out pValue);
        }

        public virtual bool TryParse(string pText, out DateTime pValue, out string pError)
        {
            // On failure pValue is DateTime.MinValue and pError quotes the rejected text.
            if (!DateTime.TryParseExact(pText, DateTimeFormat, Provider, DateTimeStyles.None, out pValue))
            {
                pError = $"pText value '{pText}' does not use valid format.";
                return false;
            }

            pError = null;
            return true;
        }
    }
}
