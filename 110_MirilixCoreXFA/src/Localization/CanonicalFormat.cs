/*
 * Parses canonical date, time, date-time and number strings with anchored regular expressions, and
 * returns success plus the parsed parts through out parameters. Every parser first sets all of its
 * out values to defaults. The date, time and number parsers then read named groups with int.Parse
 * under XFAUtil.NFI and turn any exception inside their try into false instead of throwing. The
 * date-time parser splits its input at the first 'T' and hands each half to the date and time
 * parsers, so those two define what it accepts.
 */
using System.Text.RegularExpressions;

namespace Mirilix.Core.XFA.Localization
{
    internal static class CanonicalFormat
    {
        /// <summary>
        /// Accepts a four-digit year, optionally followed by a month 01–12 and then an optional day
        /// 01–31, each with an optional leading hyphen. For example, "20240515" and "2024-05-15"
        /// both give 2024, 5, 15; "2024-05" gives day 0; "2024" gives month and day 0.
        /// </summary>
        private static Regex DateCanonicalFormatRegex = new Regex(@"^(?<Year>\d{4})((-?(?<Month>0[1-9]|1[0-2]))(-?(?<Day>0[1-9]|[1-2][0-9]|3[0-1])?))?$", RegexOptions.IgnoreCase);
        private static string DateCanonicalFormatRegex_Year_GroupName = "Year";
        private static string DateCanonicalFormatRegex_Month_GroupName = "Month";
        private static string DateCanonicalFormatRegex_Day_GroupName = "Day";
        /// <summary>
        /// Returns true with year, month and day taken from the match; month and day stay 0 when
        /// their groups are empty.
        /// </summary>
        public static bool IsValidDateCanonicalFormat(string data, out int year, out int month, out int day)
        {
            year = month = day = 0;
            try
            {
                if (string.IsNullOrWhiteSpace(data))
                    return false;

                Match resultMatch = DateCanonicalFormatRegex.Match(data);
                if (resultMatch == null)
                    return false;

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[DateCanonicalFormatRegex_Day_GroupName].Value))
                    day = int.Parse(resultMatch.Groups[DateCanonicalFormatRegex_Day_GroupName].Value, XFAUtil.NFI);

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[DateCanonicalFormatRegex_Month_GroupName].Value))
                    month = int.Parse(resultMatch.Groups[DateCanonicalFormatRegex_Month_GroupName].Value, XFAUtil.NFI);

                // Year is parsed last and without a guard. When the match failed, its group value
                // is empty, so int.Parse throws and the catch returns false with every out still
                // 0.
                year = int.Parse(resultMatch.Groups[DateCanonicalFormatRegex_Year_GroupName].Value, XFAUtil.NFI);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts an hour 00–23, then an optional minute and an optional second, each with an
        /// optional colon. A three-digit fraction and a zone, either Z or an optional sign with an
        /// hour offset and optional minutes, attach only after seconds. For example,
        /// "14:30:15.250-05:30" gives 14, 30, 15, fraction 250 and offsets -5 and -30, while "1430"
        /// gives minute 30 and leaves the rest 0.
        /// </summary>
        private static Regex TimeCanonicalFormatRegex = new Regex(@"^(?<Hour>([0-1][0-9]|2[0-3]))(:?(?<Minute>[0-5][0-9])(:?(?<Second>[0-5][0-9])(\.(?<Fraction>\d{3}))?((?<ZuluTime>z)|((?<Sign>(-|\+))?(?<HourOffset>([0-1][0-9]|2[0-3]))((:?)(?<MinutesOffset>[0-5][0-9]))?))?)?)?$", RegexOptions.IgnoreCase);
        private static string TimeCanonicalFormatRegex_Hour_GroupName = "Hour";
        private static string TimeCanonicalFormatRegex_Minute_GroupName = "Minute";
        private static string TimeCanonicalFormatRegex_Second_GroupName = "Second";
        private static string TimeCanonicalFormatRegex_Fraction_GroupName = "Fraction";
        private static string TimeCanonicalFormatRegex_ZuluTime_GroupName = "ZuluTime";
        private static string TimeCanonicalFormatRegex_Sign_GroupName = "Sign";
        private static string TimeCanonicalFormatRegex_HourOffset_GroupName = "HourOffset";
        private static string TimeCanonicalFormatRegex_MinutesOffset_GroupName = "MinutesOffset";
        /// <summary>
        /// Parts that are absent stay 0 and zuluTime stays empty. Because the pattern ignores case,
        /// zuluTime receives the matched z or Z exactly as written.
        /// </summary>
        public static bool IsValidTimeCanonicalFormat(string data, out int hour, out int minute, out int second, out int fraction, out string zuluTime, out int hourOffset, out int minuteOffset)
        {
            hour = minute = second = fraction = hourOffset = minuteOffset = 0;
            zuluTime = string.Empty;

            try
            {
                if (string.IsNullOrWhiteSpace(data))
                    return false;

                Match resultMatch = TimeCanonicalFormatRegex.Match(data);
                if (resultMatch == null || !resultMatch.Success)
                    return false;

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[TimeCanonicalFormatRegex_Hour_GroupName].Value))
                    hour = int.Parse(resultMatch.Groups[TimeCanonicalFormatRegex_Hour_GroupName].Value, XFAUtil.NFI);

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[TimeCanonicalFormatRegex_Minute_GroupName].Value))
                    minute = int.Parse(resultMatch.Groups[TimeCanonicalFormatRegex_Minute_GroupName].Value, XFAUtil.NFI);

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[TimeCanonicalFormatRegex_Second_GroupName].Value))
                    second = int.Parse(resultMatch.Groups[TimeCanonicalFormatRegex_Second_GroupName].Value, XFAUtil.NFI);

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[TimeCanonicalFormatRegex_Fraction_GroupName].Value))
                    fraction = int.Parse(resultMatch.Groups[TimeCanonicalFormatRegex_Fraction_GroupName].Value, XFAUtil.NFI);

                zuluTime = resultMatch.Groups[TimeCanonicalFormatRegex_ZuluTime_GroupName].Value;
                // A '-' sign negates both offset parts together, so "-05:30" yields -5 and -30; a
                // '+' or no sign keeps both positive.
                int offsetMultiplier = 1;
                if (resultMatch.Groups[TimeCanonicalFormatRegex_Sign_GroupName].Value == "-")
                    offsetMultiplier = -1;
                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[TimeCanonicalFormatRegex_HourOffset_GroupName].Value))
                    hourOffset = offsetMultiplier * int.Parse(resultMatch.Groups[TimeCanonicalFormatRegex_HourOffset_GroupName].Value, XFAUtil.NFI);

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[TimeCanonicalFormatRegex_MinutesOffset_GroupName].Value))
                    minuteOffset = offsetMultiplier * int.Parse(resultMatch.Groups[TimeCanonicalFormatRegex_MinutesOffset_GroupName].Value, XFAUtil.NFI);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false if there is no T, if T is the last character, or if either half fails.
        /// Because &amp;&amp; short-circuits, the time outs keep their defaults when the date half
        /// fails.
        /// </summary>
        public static bool IsValidDateTimeCanonicalFormat (string data, out int year, out int month, out int day, out int hour, out int minute, out int second, out int fraction, out string zuluTime, out int hourOffset, out int minuteOffset)
        {
            year = month = day = 0;
            hour = minute = second = fraction = hourOffset = minuteOffset = 0;
            zuluTime = string.Empty;

            if (string.IsNullOrWhiteSpace(data))
                return false;

            const char TIME_DELIMITER = 'T';
            // IndexOf is case-sensitive and finds the first 'T', so "2024-05-15T14:30:15Z" splits
            // into "2024-05-15" and "14:30:15Z". A lowercase 't' is never a delimiter, and a T at
            // position 0 leaves an empty date half, which the date parser rejects.
            int timeDelimiterIndex = data.ToString().IndexOf(TIME_DELIMITER);
            if (timeDelimiterIndex == -1 || timeDelimiterIndex == data.ToString().Length - 1)
                return false;

            string canonicalDateFormat = data.ToString().Substring(0, timeDelimiterIndex);
            string canonicalTimeFormat = data.ToString().Substring(timeDelimiterIndex + 1, data.ToString().Length - timeDelimiterIndex - 1);

            return IsValidDateCanonicalFormat(canonicalDateFormat, out year, out month, out day) &&
                   IsValidTimeCanonicalFormat(canonicalTimeFormat, out hour, out minute, out second, out fraction, out zuluTime, out hourOffset, out minuteOffset);
        }

        /// <summary>
        /// Every part is optional: a sign, integral digits, a decimal point, fractional digits, and
        /// an exponent with an optional e or E and its own sign.
        /// </summary>
        private static Regex NumberCanonicalFormatRegex = new Regex(@"^(?<Sign>(\+|\-))?(?<IntegralPart>[0-9]*)?\.?(?<FractionalPart>[0-9]*)?((e|E)?(?<ExponentSign>(\+|\-))?(?<Exponent>[0-9]*))?$", RegexOptions.IgnoreCase);
        private static string NumberCanonicalFormatRegex_Sign_GroupName = "Sign";
        private static string NumberCanonicalFormatRegex_IntegralPart_GroupName = "IntegralPart";
        private static string NumberCanonicalFormatRegex_FractionalPart_GroupName = "FractionalPart";
        private static string NumberCanonicalFormatRegex_ExponentSign_GroupName = "ExponentSign";
        private static string NumberCanonicalFormatRegex_Exponent_GroupName = "Exponent";
        /// <summary>
        /// The sign is applied to integralPart only; fractionalPart is the digits after the point
        /// read as a plain integer. For example, "-12.5e-3" gives sign -1, integralPart -12,
        /// fractionalPart 5 and exponent -3. A digit run too long for an int makes int.Parse throw,
        /// so the method returns false.
        /// </summary>
        public static bool IsValidNumberCanonicalFormat(string data, out int sign, out int integralPart, out int fractionalPart, out int exponent)
        {
            integralPart = fractionalPart = exponent = 0;
            sign = 1;
            try
            {
                if (string.IsNullOrWhiteSpace(data))
                    return false;

                Match resultMatch = NumberCanonicalFormatRegex.Match(data);
                if (resultMatch == null || !resultMatch.Success)
                    return false;

                sign = 1;
                if (resultMatch.Groups[NumberCanonicalFormatRegex_Sign_GroupName].Value == "-")
                    sign = -1;
                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[NumberCanonicalFormatRegex_IntegralPart_GroupName].Value))
                    integralPart = sign * int.Parse(resultMatch.Groups[NumberCanonicalFormatRegex_IntegralPart_GroupName].Value, XFAUtil.NFI);

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[NumberCanonicalFormatRegex_FractionalPart_GroupName].Value))
                    fractionalPart = int.Parse(resultMatch.Groups[NumberCanonicalFormatRegex_FractionalPart_GroupName].Value, XFAUtil.NFI);

                int exponentMultiplier = 1;
                if (resultMatch.Groups[NumberCanonicalFormatRegex_ExponentSign_GroupName].Value == "-")
                    exponentMultiplier = -1;

                if (!string.IsNullOrWhiteSpace(resultMatch.Groups[NumberCanonicalFormatRegex_Exponent_GroupName].Value))
                    exponent = exponentMultiplier * int.Parse(resultMatch.Groups[NumberCanonicalFormatRegex_Exponent_GroupName].Value, XFAUtil.NFI);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
