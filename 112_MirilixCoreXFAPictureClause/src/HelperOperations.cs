/*
 * Static helpers that scan picture-clause input one leading character at a time, plus utilities
 * for splitting decimal numbers, parsing dates and times, computing week and day numbers, and
 * reading runs of digits. The character helpers come in pairs: the get forms return the accepted
 * first character, and the trim forms return what follows it. Both throw FormatException when the
 * first character is missing or of the wrong kind. Digit readers such as getNumChars return the
 * unread remainder alongside the value, so a caller passes that remainder on to the next step.
 * Several helpers are also exposed as FSharpFunc values, so they can be handed to
 * concatenateWithSubString and other F#-style callers.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Linq;
using System.Globalization;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class HelperOperations
    {
        /// <summary>
        /// Holds tab, vertical tab, form feed and space as an F# list; newline and carriage return
        /// are not included.
        /// </summary>
        public static FSharpList<char> WhiteSpaces { get; } = ListModule.OfSeq("\t\v\f ");
        /// <summary>
        /// Returns the first character only when it is an ASCII letter or digit. Accented and other
        /// Unicode letters fail the range test and throw, as does a null or empty input.
        /// </summary>
        public static string getAlphaNumericChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new FormatException();
            }
            else
            {

                var first = input[0];
                if (((first >= 'a' && first <= 'z') || first >= 'A' && first <= 'Z') || (first >= '0' && first <= '9'))
                {
                    return first.ToString();
                }
                else
                {
                    throw new FormatException();
                }
            }

        }

        /// <summary>
        /// Applies the same check as getAlphaNumericChar but returns the input without its first
        /// character, e.g. "a1b" gives "1b" and "a" gives the empty string.
        /// </summary>
        public static string trimAlphaNumericChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new FormatException();
            }
            else
            {

                var first = input[0];
                if (((first >= 'a' && first <= 'z') || first >= 'A' && first <= 'Z') || (first >= '0' && first <= '9'))
                {
                    return input.Substring(1);
                }
                else
                {
                    throw new FormatException();
                }
            }

        }

        /// <summary>
        /// Accepts letters only: "x9" gives "9" while "9x" throws FormatException.
        /// </summary>
        public static string trimAlphabeticChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new FormatException();
            }
            else
            {

                var first = input[0];
                if ((first >= 'a' && first <= 'z') || first >= 'A' && first <= 'Z')
                {
                    return input.Substring(1);
                }
                else
                {
                    throw new FormatException();
                }
            }

        }

        /// <summary>
        /// Accepts any first character, including whitespace; only a null or empty input throws.
        /// </summary>
        public static string getChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new FormatException();
            }
            else
            {
                var first = input[0];
                return first.ToString();
            }
        }

        /// <summary>
        /// Only ASCII '0' to '9' count as digits; other Unicode digits throw.
        /// </summary>
        public static string getDigit(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new FormatException();
            }
            else
            {
                var first = input[0];
                if (first >= '0' && first <= '9')
                {
                    return first.ToString();

                }
                else
                {
                    throw new FormatException();
                }
            }
        }

        /// <summary>
        /// Works like getDigit without throwing: a missing input or a non-digit first character
        /// yields the empty string instead of an exception.
        /// </summary>
        public static string getDigitOrNothing(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            else
            {
                var first = input[0];

                if (first >= '0' && first <= '9')
                {

                    return first.ToString();

                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Maps the first character to itself if it is a digit, and to placeHolder if it is a space
        /// or the input is null or empty; any other first character throws. E.g. with placeHolder
        /// "0", " 5" gives "0" and "" gives "0", while "x" throws.
        /// </summary>
        public static string getDigitforDigitOrPlaceHolderForSpaceOrEmpty(string placeHolder, string input)
        {


            if (string.IsNullOrEmpty(input))
            {
                return placeHolder;
            }
            else
            {

                var first = input[0];

                if (first >= '0' && first <= '9')
                {

                    return first.ToString();

                }

                else if (first == ' ')
                {
                    return placeHolder;

                }
                else
                {
                    throw new FormatException();

                }
            }
        }

        /// <summary>
        /// This and the next two properties fix placeHolder to a space, "0" and the empty string,
        /// so the function can be passed where a single-argument FSharpFunc is expected.
        /// </summary>
        public static FSharpFunc<string, string> getDigitforDigitOrSpaceForSpaceOrEmpty { get; } =
            FSharpFunc<string, string>.FromConverter((input) => getDigitforDigitOrPlaceHolderForSpaceOrEmpty(" ", input));

        public static FSharpFunc<string, string> getDigitforDigitOrZeroForSpaceOrEmpty { get; } =
               FSharpFunc<string, string>.FromConverter((input) => getDigitforDigitOrPlaceHolderForSpaceOrEmpty("0", input));

        public static FSharpFunc<string, string> getDigitforDigitOrEmptyForSpaceOrEmpty { get; } =
               FSharpFunc<string, string>.FromConverter((input) => getDigitforDigitOrPlaceHolderForSpaceOrEmpty(string.Empty, input));

        /// <summary>
        /// Returns true when input equals something exactly, or when its first character is a digit
        /// or is the one-character string something.
        /// </summary>
        public static bool isDigitOrSomething(string something, string input)
        {

            if (string.Equals(input, something))
            {
                return true;
            }
            else
            {
                if ((input[0] >= '0' && input[0] <= '9')
                    || string.Equals(input[0].ToString(), something))
                {
                    return true;
                }

                else
                {
                    return false;
                }

            }


        }

        /// <summary>
        /// With something empty, the single-character comparison can never match, so this is true
        /// for the empty string or for any input starting with a digit.
        /// </summary>
        public static FSharpFunc<string, bool> isDigitOrNothing { get; } = FSharpFunc<string, bool>.FromConverter
            ((input) => isDigitOrSomething(string.Empty, input));


        /// <summary>
        /// Looks only at the first character, so "7x" is true; null or empty gives false rather
        /// than an error.
        /// </summary>
        public static bool isDigit(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            else
            {

                if (input[0] >= '0' && input[0] <= '9')
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

        }
        /// <summary>
        /// Drops one character without checking it, unlike trimDigit and the other trim helpers,
        /// which check its kind first.
        /// </summary>
        public static string substringIfAvailable(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            return input.Substring(1);
        }



        /// <summary>
        /// Digit counterpart of trimAlphabeticChar: "42" gives "2", while "a2" or an empty input
        /// throws.
        /// </summary>
        public static string trimDigit(string input)
        {
            if (string.IsNullOrEmpty(input))
            {

                throw new FormatException();

            }
            else
            {
                if (input[0] >= '0' && input[0] <= '9')
                {
                    return input.Substring(1);
                }
                else
                {
                    throw new FormatException();
                }
            }
        }

        /// <summary>
        /// Applies firstCharacterOperator to the whole input, which the get helpers reduce to its
        /// first character. When more characters follow, it appends the result of
        /// remainingCharactersOperator applied to pictureClause and the input minus its first
        /// character. A one-character input uses only firstCharacterOperator. Null, empty or
        /// all-whitespace input throws ArgumentNullException before the length switch is reached.
        /// </summary>
        public static string concatenateWithSubString<a, b>(FSharpFunc<string, string> firstCharacterOperator,
    FSharpFunc<a, FSharpFunc<string, b>> remainingCharactersOperator, a pictureClause, string input)

        {

            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException();
            }
            else
            {

                switch (input.Length)
                {

                    case 0:
                        throw new FormatException();
                    case 1:
                        return firstCharacterOperator.Invoke(input);
                    default:
                        {
                            // InvokeFast applies the curried two-argument function in one call
                            // instead of invoking it once per argument.
                            return string.Format("{0}{1}", firstCharacterOperator.Invoke(input),
             FSharpFunc<a, string>.InvokeFast<b>(remainingCharactersOperator, pictureClause, input.Substring(1)));
                        }
                }
            }
        }

        public static Tuple<string, string> splitIntegralFraction(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return new Tuple<string, string>(string.Empty, string.Empty);
            }
            else
            {
                return new Tuple<string, string>(string.Empty, string.Empty);


            }
        }

        /// <summary>
        /// Splits at the first '.' into the integral part, reversed, and the fractional part. E.g.
        /// "123.45" gives ("321", "45"), "123" gives ("321", ""), ".45" gives ("", "45") and "123."
        /// gives ("321", ""). Reversing puts the lowest-order integral digit first.
        /// </summary>
        public static Tuple<string, string> splitDecimalNumberAndReverseTheIntegralPart(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return new Tuple<string, string>(string.Empty, string.Empty);
            }
            else
            {
                var index = x.IndexOf('.');

                // index - -1 equals index + 1, so case 0 means no '.' was found and case 1 means
                // the '.' is the first character.
                switch (index - -1)
                {
                    case 0:
                        return new Tuple<string, string>(reverseString(x), string.Empty);
                    case 1:
                        // TrimStart removes every leading '.', so "..5" gives ("", "5").
                        return new Tuple<string, string>(string.Empty, x.TrimStart('.'));
                    default:
                        // A zero here means the '.' is the last character.
                        switch (index - (x.Length - 1))
                        {
                            case 0:
                                return new Tuple<string, string>(reverseString(x.TrimEnd('.')), string.Empty);
                            default:
                                {
                                    // Only the first '.' splits the input, so "1.2.3" gives ("1",
                                    // "2.3").
                                    return new Tuple<string, string>(reverseString(x.Substring(0, index)),
                                     x.Substring(index + 1, (x.Length - index - 1)));
                                }
                        }
                }
            }
        }

        /// <summary>
        /// Handles the same cases as splitDecimalNumberAndReverseTheIntegralPart but keeps the
        /// integral part in order: "123.45" gives ("123", "45") and "123" gives ("123", "").
        /// </summary>
        public static Tuple<string, string> splitDecimalNumber(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return new Tuple<string, string>(string.Empty, string.Empty);
            }
            else
            {
                var index = x.IndexOf('.');

                switch (index - -1)
                {
                    case 0:
                        return new Tuple<string, string>(x, string.Empty);
                    case 1:
                        return new Tuple<string, string>(string.Empty, x.TrimStart('.'));
                    default:
                        switch (index - (x.Length - 1))
                        {
                            case 0:
                                return new Tuple<string, string>(x.TrimEnd('.'), string.Empty);
                            default:
                                {
                                    return new Tuple<string, string>(x.Substring(0, index),
                                     x.Substring(index + 1, (x.Length - index - 1)));
                                }
                        }
                }
            }
        }


        /// <summary>
        /// parseDateTime tries these exact layouts with the invariant culture after TryParse
        /// rejects the input; ParseExact accepts a match against any one entry.
        /// </summary>
        public static string[] dateFormats { get; } = new string[] { "yyyy", "yyyyMM", "yyyyMMdd", "yyyy-MM", "yyyy-MM-dd", "MM/dd/yy" };

        /// <summary>
        /// An empty input returns null, which F# reads as None. Any other input is tried with the
        /// current culture first and then against dateFormats. If neither matches, ParseExact
        /// throws FormatException, so a non-empty input either yields Some or throws.
        /// </summary>
        public static FSharpOption<DateTime> parseDateTime(string input)
        {
            if (string.Equals(input, string.Empty))
            {
                return null;
            }

            DateTime dt;


            if (DateTime.TryParse(input, out dt))
            {
                return FSharpOption<DateTime>.Some(DateTime.Parse(input));
            }
            else
            {
                return FSharpOption<DateTime>.Some(DateTime.ParseExact(input, dateFormats, CultureInfo.InvariantCulture,
                    DateTimeStyles.None));
            }
        }


        /// <summary>
        /// Exact time layouts with no separators, from hours alone up to seconds with up to three
        /// fractional digits; parseTime uses them after culture-based parsing fails.
        /// </summary>
        public static string[] timeFormats { get; } = new string[] { "HH", "HHmm", "HHmmss", "HHmmss.FFF" };

        /// <summary>
        /// Uses the same two-stage parsing as parseDateTime, but with no empty-input check and no
        /// option wrapping. Input that matches neither stage throws FormatException.
        /// </summary>
        public static DateTime parseTime(string input)
        {
            DateTime dt;
            if (DateTime.TryParse(input, out dt))
            {
                return DateTime.Parse(input);
            }
            else
            {
                return DateTime.ParseExact(input, timeFormats, CultureInfo.InvariantCulture,
                         DateTimeStyles.None);
            }
        }
        /// <summary>
        /// Computes the week number under the first-four-day rule with Monday as the first day,
        /// using the current culture's calendar, padded to two digits (week 5 gives "05"). Dates
        /// falling Monday to Wednesday move three days forward first, landing on Thursday to
        /// Saturday of the same Monday-based week.
        /// </summary>
        public static string twoDigitWeekOfTheYear(DateTime dateTime)
        {

            var result = "{0}";
            DayOfWeek day = CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(dateTime);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                dateTime = dateTime.AddDays(3);
            }
            var weekOfTheYear = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dateTime,
                                                                                      CalendarWeekRule.FirstFourDayWeek,
                                                                                      DayOfWeek.Monday);
            // Formatting into "{0}" returns the padded number unchanged.
            return string.Format(result, weekOfTheYear.ToString("D2"));

        }
        /// <summary>
        /// Returns a zero-based week number: days since the first of the month, divided by 7 and
        /// truncated. E.g. the 1st to the 7th give 0 and the 15th gives 2, whatever weekday the
        /// month starts on.
        /// </summary>
        public static int getWeekOfMonth(DateTime dateTime)
        {
            var x = dateTime;
            var firstDayOfTheMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
            while (x.Date.DayOfWeek != CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
                x = x.AddDays(1);
            return (int)Math.Truncate((double)dateTime.Subtract(firstDayOfTheMonth).TotalDays / 7f);
        }


        /// <summary>
        /// Consumes one expected character: matchChar('-', "-05") returns "05", while any other
        /// first character throws FormatException.
        /// </summary>
        public static string matchChar(char ch, string input)
        {
            if (input.StartsWith(ch.ToString()))
            {
                return input.Substring(1);
            }
            else
            {
                throw new FormatException();
            }
        }


        /// <summary>
        /// -1 marks a missing component. A missing year throws, and a missing month returns the
        /// year alone even if a day is given. Otherwise the parts are joined with '-' without zero
        /// padding, e.g. (12, 3, -1) gives "12-3" and (12, 3, 5) gives "12-3-5".
        /// </summary>
        public static string convertDateDataToDate(int year, int month, int day)
        {
            if (year == -1)
            {
                throw new FormatException();
            }

            if (month == -1)
            {
                return year.ToString();
            }
            else if (month != -1 && day == -1)
            {
                return string.Format("{0}-{1}", year, month);
            }
            else
            {
                return string.Format("{0}-{1}-{2}", year, month, day);
            }

        }

        /// <summary>
        /// Counts from one: midnight at the start of January 1 gives 1. TotalDays keeps the time of
        /// day as a fraction, so noon on January 2 gives 2.5.
        /// </summary>
        public static double getDayOfTheYear(DateTime date)
        {
            var firstofYear = new DateTime(date.Year, 1, 1);
            var difference = date - firstofYear;
            return difference.TotalDays + 1;
        }

        /// <summary>
        /// Reads up to maxNumberOfDigits leading digits and returns the unread rest, their value
        /// and how many were read. No leading digit, an empty input or a non-positive limit yields
        /// (input, 0, 0) without throwing. Trace with max 3 and "1234": the innermost call on "34"
        /// with max 1 gives ("4", 3, 1). The next gives 2*10+3 = 23 with count 2, and the outer
        /// gives 1*100+23 = 123, so the result is ("4", 123, 3).
        /// </summary>
        public static Tuple<string, int, int> getNumChars(int maxNumberOfDigits, string input)
        {
            if (maxNumberOfDigits <= 0)
            {
                return new Tuple<string, int, int>(input, 0, 0);
            }
            switch (maxNumberOfDigits)
            {
                case 1:

                    if (string.IsNullOrEmpty(input))
                    {
                        return new Tuple<string, int, int>(input, 0, 0);
                    }
                    else
                    {

                        if (isDigit(input))
                        {
                            return new Tuple<string, int, int>(input.Substring(1), int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT), 1);
                        }
                        else
                        {
                            return new Tuple<string, int, int>(input, 0, 0);
                        }
                    }
                default:

                    if (string.IsNullOrEmpty(input))
                    {
                        return new Tuple<string, int, int>(input, 0, 0);
                    }
                    else
                    {

                        if (isDigit(input))
                        {

                            // Recursion happens only if the next character is also a digit;
                            // otherwise the current digit alone is the value with count 1, as in
                            // "7a" giving ("a", 7, 1).
                            if (isDigit(input.Substring(1)))
                            {


                                var temp = getNumChars(maxNumberOfDigits - 1, input.Substring(1));
                                var tuple2 = temp.Item2;
                                var x = temp.Item1;
                                var tuple3 = temp.Item3;

                                // The recursive count, not maxNumberOfDigits, sets the power of
                                // ten, so a run shorter than the limit is still weighted by its
                                // actual length.
                                return new Tuple<string, int, int>(x, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10f, tuple3) + tuple2, tuple3 + 1);

                            }
                            else
                            {
                                return new Tuple<string, int, int>(input.Substring(1), int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT), 1);
                            }

                        }
                        else
                        {
                            return new Tuple<string, int, int>(input, 0, 0);
                        }
                    }
            }
        }

        /// <summary>
        /// Requires exactly maxNumberOfDigits leading digits and returns the rest and their value.
        /// It throws FormatException if the input runs out or a non-digit comes first, e.g. max 2
        /// on "0715" gives ("15", 7) and max 3 on "12" throws.
        /// </summary>
        public static Tuple<string, int> getNumCharsExact(int maxNumberOfDigits, string input)
        {
            if (maxNumberOfDigits <= 0)
            {
                return new Tuple<string, int>(input, 0);
            }
            switch (maxNumberOfDigits)
            {
                case 1:

                    if (string.IsNullOrEmpty(input))
                    {
                        throw new FormatException();
                    }
                    else
                    {

                        if (isDigit(input))
                        {
                            return new Tuple<string, int>(input.Substring(1), int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT));
                        }
                        else
                        {
                            throw new FormatException();
                        }
                    }
                default:

                    if (string.IsNullOrEmpty(input))
                    {
                        throw new FormatException();
                    }
                    else
                    {

                        if (isDigit(input))
                        {

                            var temp = getNumCharsExact(maxNumberOfDigits - 1, input.Substring(1));
                            var tuple2 = temp.Item2;
                            var x = temp.Item1;

                            // The power comes from maxNumberOfDigits - 1, which matches the
                            // digit's place because every position up to the limit must have been
                            // read.
                            return new Tuple<string, int>(x, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10f, maxNumberOfDigits - 1f) + tuple2);

                        }
                        else
                        {
                            throw new FormatException();
                        }
                    }
            }
        }



        /// <summary>
        /// Walks the list recursively, joining the first character of each element's ToString() and
        /// skipping elements whose text is empty; recursion depth equals the list length.
        /// </summary>
        public static string abbreviatePhraseRecur<a>(FSharpList<a> strings)
        {
            if (strings.IsEmpty)
            {
                return string.Empty;
            }
            else if (strings.Head.ToString().Length == 0)
            {
                return abbreviatePhraseRecur<a>(strings.Tail);
            }
            else
            {
                return string.Format("{0}{1}", strings.Head.ToString()[0], abbreviatePhraseRecur<a>(strings.Tail));
            }
        }

        /// <summary>
        /// Takes the first character of each space-separated word, keeping case, e.g. "portable
        /// document format" gives "pdf". A doubled, leading or trailing space produces an empty
        /// word, which is skipped.
        /// </summary>
        public static string abbreviatePhrase(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            else
            {
                var words = ArrayModule.ToList(input.Split(' '));
                return abbreviatePhraseRecur(words);
            }
        }
    }
}
