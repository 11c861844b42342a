/*
 * Parses the year field of a date from the front of an input string, taking two or four characters
 * and returning the rest of the input with the day and month passed through unchanged. Both
 * parsers read digits with LocaleInfo.EN_US_NUMFORMAT under NumberStyles.Integer. Both throw
 * FormatException when a year is already set or the text is not a usable year.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
    public static class DateHelper
    {
        /// <summary>
        /// Tab, vertical tab, form feed and space, held as an immutable four-element F# list.
        /// </summary>
        public static FSharpList<char> WhiteSpaces { get; } = FSharpList<char>.Cons('\u0009', FSharpList<char>.Cons('\u000B', FSharpList<char>.Cons('\u000C', FSharpList<char>.Cons('\u0020', FSharpList<char>.Empty))));

        /// <summary>
        /// Requires year to be 0, meaning no year has been parsed yet. The first two characters map
        /// with a pivot at 30, so "85" gives 1985 and "07" gives 2007. NumberStyles.Integer accepts
        /// a leading sign, so "-5" parses to -5 and is then rejected by the final throw.
        /// </summary>
        internal static Tuple<string, TDay, TMonth, int> ParseTwoDigitYear<TDay, TMonth>(int year, TMonth month, string input, TDay day, Unit unit)
        {
            string yearText;
            int i = 0;
            if (input.Length < 2) throw new FormatException();
            var tuple = new Tuple<bool, int>(int.TryParse(yearText = input.Substring(0, 2), System.Globalization.NumberStyles.Integer, LocaleInfo.EN_US_NUMFORMAT, out i), i);
            i = tuple.Item2;
            bool parsed = tuple.Item1;
            if (year != 0)
            {
                throw new FormatException();
            }
            if (parsed)
            {
                if (i >= 30)
                {
                    return new Tuple<string, TDay, TMonth, int>(input.Substring(2), day, month, 1900 + i);
                }
                if (i >= 0)
                {
                    return new Tuple<string, TDay, TMonth, int>(input.Substring(2), day, month, 2000 + i);
                }
                throw new FormatException();
            }
            throw new FormatException();
        }

        /// <summary>
        /// Takes exactly the first four characters as the year and keeps any non-negative value as
        /// it is, so "0042" gives 42. A signed "-123" parses but is rejected.
        /// </summary>
        public static Tuple<string, a, b, int> parseYYYY<a, b>(string input, a day, b month, int year)
        {
            if (input.Length < 4) throw new FormatException();

            string substring = input.Substring(0, 4);
            int parsedYear = 0;
            var tuple = new Tuple<bool, int>(int.TryParse(substring, System.Globalization.NumberStyles.Integer, LocaleInfo.EN_US_NUMFORMAT, out parsedYear), parsedYear);

            if (year != 0) throw new FormatException();
            if (tuple.Item1 && tuple.Item2 >= 0)
                return new Tuple<string, a, b, int>(input.Substring(4), day, month, parsedYear);

            throw new FormatException();
        }
    }
}
