/*
 * Renders a time string according to a parsed picture clause. outputTime parses the input into a
 * DateTime, converts it to local time, and folds the token list left to right, appending each
 * token's text to an accumulated string. CombineTokenFunc is the fold step: it holds the raw input
 * and the converted DateTime so every token call to outputFormatTimeToken sees the same values.
 * Most tokens map to a .NET custom DateTime format specifier, while common tokens are handed to
 * TextFormatter together with the raw input.
 */
using AST;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.XFA.PictureClause
{
    public static class TimeFormatter
    {
        /// <summary>
        /// The generic input is used only by the common-token case; every other case reads dateTime
        /// alone.
        /// </summary>
        public static string outputFormatTimeToken<a>(timeToken tt, a input, DateTime dateTime) {
            
                switch (tt.Tag)
                {
                    case timeToken_Tags.TIME_CLOCK_12_FULL_NO_SEP:
                        // The "%" prefix makes the single letter a custom specifier rather than a
                        // standard format, so this yields 1 to 12 unpadded.
                        return String.Format("{0:%h}", dateTime);
                    case timeToken_Tags.TIME_CLOCK_12_FULL:
                        return String.Format("{0:hh}", dateTime);
                    case timeToken_Tags.TIME_CLOCK_12_NO_SEP:
                        string result = String.Format("{0:%h}", dateTime);
                        // Maps 12 o'clock to 0, giving a 0 to 11 hour range: 12:30 PM yields "0",
                        // while 1 PM still yields "1".
                        if (int.Parse(result, LocaleInfo.EN_US_NUMFORMAT) == 12)
                        {
                            return "0";
                        }
                        return result;
                    case timeToken_Tags.TIME_CLOCK_12:
                        result = String.Format("{0:hh}", dateTime);
                        // Same 0 to 11 mapping as the unpadded case, but two digits, so 12 becomes
                        // "00".
                        if (int.Parse(result, LocaleInfo.EN_US_NUMFORMAT) == 12)
                        {
                            return "00";
                        }
                        return result;
                    case timeToken_Tags.TIME_CLOCK_24_FULL_NO_SEP:
                        return String.Format("{0:%H}", dateTime);
                    case timeToken_Tags.TIME_CLOCK_24_FULL:
                        return String.Format("{0:HH}", dateTime);
                    case timeToken_Tags.TIME_CLOCK_24_NO_SEP:
                        // Hour runs 0 to 23; midnight is shown as 24, giving a 1 to 24 range, so
                        // 00:15 yields "24".
                        result = String.Format("{0}", dateTime.Hour);
                        if (int.Parse(result, LocaleInfo.EN_US_NUMFORMAT) == 0)
                        {
                            return "24";
                        }
                        return result;
                    case timeToken_Tags.TIME_CLOCK_24:
                        // The "00" format pads to two digits, so 7 becomes "07"; midnight again
                        // becomes "24".
                        result = String.Format("{0:00}", dateTime.Hour);
                        if (int.Parse(result, LocaleInfo.EN_US_NUMFORMAT) == 0)
                        {
                            return "24";
                        }
                        return result;

                    case timeToken_Tags.TIME_MINUTE_FS:
                        return String.Format("{0:%m}", dateTime);
                    case timeToken_Tags.TIME_MINUTE:
                        return dateTime.ToString("mm");

                    case timeToken_Tags.TIME_SECONDS_FS:
                        return String.Format("{0:%s}", dateTime);
                    case timeToken_Tags.TIME_SECONDS:
                        return String.Format("{0:ss}", dateTime);

                    case timeToken_Tags.TIME_SECONDSFRAC:
                        // Milliseconds, always three digits.
                        return String.Format("{0:fff}", dateTime);

                    case timeToken_Tags.TIME_MERIDIEM_TOKEN_TOKEN:
                        // The designator text comes from the current culture.
                        return dateTime.ToString("tt");
                    case timeToken_Tags.TIME_NO_MERIDIEM_TOKEN_TOKEN:
                        return "";

                    case timeToken_Tags.TIME_TIMEZONE_OFFSET_COLON:
                        result = String.Format("{0:zzz}", dateTime);
                        // "zzz" gives a signed offset such as "+05:30"; removing the colon gives
                        // "+0530".
                        return result.Remove(result.IndexOf(":"),1);

                    case timeToken_Tags.TIME_TIMEZONE_OFFSET:
                        return String.Format("{0:zzz}", dateTime);

                    case timeToken_Tags.TIME_COMMON_TOKEN:
                        timeToken.TIME_COMMON_TOKEN ct = (timeToken.TIME_COMMON_TOKEN) tt;
                        return TextFormatter.outputFormatCommonToken(ct.item, input);
                }
                // Any tag not matched above falls back to the unpadded 12-hour hour.
                return String.Format("{0:%h}", dateTime);
        }

        public static String outputTime(FSharpList<timeToken> tpc, String input) {
            DateTime dt = HelperOperations.parseTime(input);
            DateTime convertedDateTime = TimeZoneInfo.ConvertTime(dt, TimeZoneInfo.Local);
            // The fold starts from an empty string, so an empty token list returns "".
            var combineResult = ListModule.Fold<timeToken, string>(
                new CombineTokenFunc(input, convertedDateTime),
                string.Empty,
                tpc);

            return combineResult;
        }

        internal class CombineTokenFunc : OptimizedClosures.FSharpFunc<string, timeToken, string>
        {
            public string input;
            public DateTime convertedDateTime;

            internal CombineTokenFunc(string input, DateTime convertedDateTime)
            {
                this.input = input;
                this.convertedDateTime = convertedDateTime;
            }

            public override string Invoke(string state, timeToken token)
            {
                // Appends this token's text after everything produced so far, keeping token order.
                return string.Format("{0}{1}", state, outputFormatTimeToken(token, input, convertedDateTime));
            }
        }
    }
}
