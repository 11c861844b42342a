/*
 * Renders a date value according to a parsed picture clause: outputDate maps each date token of
 * the clause to text and joins the pieces in order. Each token is formatted on its own by
 * outputFormatDateToken. It parses the input string again through HelperOperations and picks a
 * DateTime field or format string for that token kind. Tokens that are not date fields go to
 * TextFormatter as common tokens, so literal and comment text is returned as it stands.
 */
namespace Mirilix.XFA.PictureClause
{
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    

    public static class DateFormatter
    {
        public static string outputFormatDateToken<a>(AST.dateToken dt, a timeZoneID, string input)
        {
            System.DateTime dateTime = default(System.DateTime);
            dateTime = HelperOperations.parseDateTime(input);
            int day = dateTime.Day;
            // DayOfWeek counts from Sunday as 0, so a Saturday gives 6 here; the E and W branches
            // both build on this value.
            int week = ((int) (dateTime.DayOfWeek));
            AST.dateToken dateToken = dt;
            if (dateToken.IsDATE_d)
            {
                return day.ToString();
            }
            if (dateToken.IsDATE_D)
            {
                // The dd custom format pads to two digits, so the 5th gives "05" where the d
                // branch gives "5".
                return dateTime.ToString("dd");
            }
            if (dateToken.IsDATE_DDD)
            {
                double doy = HelperOperations.getDayOfTheYear(HelperOperations.parseDateTime(input));
                return doy.ToString();
            }
            if (dateToken.IsDATE_DDD_NIL)
            {
                return string.Format("{0:###}", HelperOperations.getDayOfTheYear(HelperOperations.parseDateTime(input)));
            }
            if (dateToken.IsDATE_m)
            {
                // The % prefix makes a lone M a custom format (month without a leading zero, e.g.
                // 3 for March) rather than the standard month-day pattern that "M" alone selects.
                return dateTime.ToString("%M");
            }
            if (dateToken.IsDATE_M)
            {
                return dateTime.ToString("MM");
            }
            if (dateToken.IsDATE_MMM)
            {
                return dateTime.ToString("MMM");
            }
            if (dateToken.IsDATE_MMMM)
            {
                return dateTime.ToString("MMMM");
            }
            if (dateToken.IsDATE_E)
            {
                // Adding one makes Sunday 1 and Saturday 7.
                return (week + 1).ToString();
            }
            if (dateToken.IsDATE_EEE)
            {
                return dateTime.ToString("ddd");
            }
            if (dateToken.IsDATE_EEEE)
            {
                return dateTime.ToString("dddd");
            }
            if (dateToken.IsDATE_W)
            {
                return week.ToString();
            }
            if (dateToken.IsDATE_YY)
            {
                // Despite its name this holds the four-digit year; characters 2 and 3 are taken,
                // so 2024 gives "24" and 2005 gives "05".
                string two_digit_year = dateTime.ToString("yyyy");
                string yy = two_digit_year.Substring(2, 2);
                return yy;
            }
            if (dateToken.IsDATE_y)
            {
                // %y is the year modulo 100 without padding, so 2005 gives "5".
                return dateTime.ToString("%y");
            }
            if (dateToken.IsDATE_YYYY)
            {
                return dateTime.ToString("yyyy");
            }
            if (dateToken.IsDATE_K)
            {
                int week_of_month = HelperOperations.getWeekOfMonth(dateTime);
                return week_of_month.ToString();
            }
            if (dateToken.IsDATE_WW)
            {
                return HelperOperations.twoDigitWeekOfTheYear(dateTime);
            }
            // Every remaining token is treated as a DATE_COMMON_TOKEN; a token of any other case
            // would fail this cast with InvalidCastException.
            AST.commonToken cp = ((AST.dateToken.DATE_COMMON_TOKEN) (object) dt).Item;
            return TextFormatter.outputFormatCommonToken<string>(cp, input);
        }
        
        public static string outputDate<a>(FSharpList<AST.dateToken> dpc, a timeZoneID, string input)
        {
            // Map keeps the order of dpc, and each token parses input again on its own.
            FSharpList<string> outputted_tokens = ListModule.Map<AST.dateToken, string>(new DateTokenFormatter<a>(timeZoneID, input), dpc);
            // Folding from the empty string joins the pieces left to right; an empty clause yields
            // an empty string.
            return ListModule.Fold<string, string>(new DateStateConcatenator(), string.Empty, outputted_tokens);
        }

        /// <summary>
        /// Closure that lets ListModule.Map call outputFormatDateToken with the time zone id and
        /// input bound in advance.
        /// </summary>
        internal class DateTokenFormatter<T> : FSharpFunc<AST.dateToken, string>
        {
            public T TimeZoneId;
            public string Input;

            internal DateTokenFormatter(T timeZoneID, string input)
            {
                TimeZoneId = timeZoneID;
                Input = input;
            }

            public override string Invoke(AST.dateToken token)
            {
                return DateFormatter.outputFormatDateToken<T>(token, TimeZoneId, Input);
            }
        }

        /// <summary>
        /// Two-argument closure for ListModule.Fold: state is the text built so far and mappedValue
        /// is the next token's text.
        /// </summary>
        internal class DateStateConcatenator : OptimizedClosures.FSharpFunc<string, string, string>
        {
            internal DateStateConcatenator()
            {
            }

            public override string Invoke(string state, string mappedValue)
            {
                return state + mappedValue;
            }
        }
    }
}
