/*
 * Renders a time string through a parsed time picture clause. outputTime parses the input once,
 * shifts it into the local time zone, then folds over the token list and appends each token's
 * rendering in list order. hackfix17 is the fold step: it holds the raw input and the converted
 * time and hands each token to outputFormatTimeToken. Tokens that are not time fields go to
 * TextFormatter.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.Core.XFA.PictureClause
{
    public static class TimeFormatter
    {
        public static string outputTime(FSharpList<AST.timeToken> tpc, string input)
        {
            DateTime dt = HelperOperations.parseTime(input);
            // Every token reads this converted value, so hours, AM/PM and the zone offset all come
            // out in the machine's local time zone.
            DateTime convertedDateTime = TimeZoneInfo.ConvertTime(dt, TimeZoneInfo.Local);
            // The fold starts from an empty string, so an empty token list yields "".
            return Microsoft.FSharp.Collections.ListModule.Fold((FSharpFunc<string, FSharpFunc<AST.timeToken, string>>)
                 new hackfix17(input, convertedDateTime), String.Empty, tpc);
        }

        /// <summary>
        /// Carries the raw input and converted time so the fold function itself only needs the
        /// running string and the next token.
        /// </summary>
        [Serializable]
        internal sealed class hackfix17 : OptimizedClosures.FSharpFunc<string, AST.timeToken, string>
        {
            public string input;
            public DateTime convertedDateTime;

            [System.Diagnostics.DebuggerNonUserCode]
            internal hackfix17(string input, DateTime convertedDateTime)
            {
                this.input = input;
                this.convertedDateTime = convertedDateTime;
            }

            /// <summary>
            /// Appends the current token's text to the accumulated string; tokens are therefore
            /// emitted strictly left to right.
            /// </summary>
            public override string Invoke(string state, AST.timeToken token)
            {
                return string.Format("{0}{1}", state, TimeFormatter.outputFormatTimeToken(token, input, convertedDateTime));
            }
        }

        /// <summary>
        /// Maps one token to its text using .NET custom date format specifiers. The "%" prefix
        /// forces a single-letter specifier to be read as a custom format, not a standard one.
        /// </summary>
        public static string outputFormatTimeToken<TInput>(AST.timeToken tt, TInput input, DateTime dateTime)
        {

            switch (tt.Tag)
            {
                //Casing on type of token with no data

                //Hour format (No padding)
                case AST.timeToken.Tags.TIME_HH1212_LOWER:
                    return string.Format("{0:%h}", dateTime);
                case AST.timeToken.Tags.TIME_HH12_LOWER:
                    return string.Format("{0:hh}", dateTime);
                case AST.timeToken.Tags.TIME_HH1212_UPPER:
                    {
                        var time = string.Format("{0:%h}", dateTime);
                        // Turns the 1–12 clock into 0–11: at 12:30 "%h" gives "12", which becomes
                        // "0"; at 7:00 it stays "7".
                        return (int.Parse(time, LocaleInfo.EN_US_NUMFORMAT) == 12 ? "0" : time);
                    }
                case AST.timeToken.Tags.TIME_HH12_UPPER:
                    {
                        var time = string.Format("{0:hh}", dateTime);
                        return (int.Parse(time, LocaleInfo.EN_US_NUMFORMAT) == 12 ? "00" : time);
                    }

                case AST.timeToken.Tags.TIME_HH2423_LOWER:
                    return string.Format("{0:%H}", dateTime);
                //Hour format (padding with 0)
                case AST.timeToken.Tags.TIME_HH24_LOWER:
                    return string.Format("{0:HH}", dateTime);
                case AST.timeToken.Tags.TIME_HH2423_UPPER:
                    {
                        var time = string.Format("{0}", dateTime.Hour);
                        // Turns the 0–23 clock into 1–24: hour 0 becomes "24", while 13 stays
                        // "13".
                        return (int.Parse(time, LocaleInfo.EN_US_NUMFORMAT) == 0 ? "24" : time);
                    }
                case AST.timeToken.Tags.TIME_HH24_UPPER:
                    {
                        var time = String.Format("{0:00}", dateTime.Hour);
                        // Same mapping as above but zero padded, so 5 becomes "05" and 0 becomes
                        // "24".
                        return (int.Parse(time, LocaleInfo.EN_US_NUMFORMAT) == 0 ? "24" : time);
                    }

                //Minute no padding
                case AST.timeToken.Tags.TIME_mm_LOWER:
                    return string.Format("{0:%m}", dateTime);
                //Minute padding with 0
                case AST.timeToken.Tags.TIME_mm_UPPER:
                    return dateTime.ToString("mm");
                //Second no padding
                case AST.timeToken.Tags.TIME_SS_LOWER:
                    return string.Format("{0:%s}", dateTime);
                //Second padding with 0
                case AST.timeToken.Tags.TIME_SS_UPPER:
                    return string.Format("{0:ss}", dateTime);
                //Millseconds
                case AST.timeToken.Tags.TIME_SSS_UPPER:
                    return string.Format("{0:fff}", dateTime);
                //AM and PM
                case AST.timeToken.Tags.TIME_AM_PM_UPPER:
                    return dateTime.ToString("tt");

                case AST.timeToken.Tags.TIME_AM_PM_LOWER:
                    return "";

                case AST.timeToken.Tags.TIME_ZONE_LOWER:
                    {
                        var time = string.Format("{0:zzz}", dateTime);
                        // Drops the colon from the offset, so "+05:30" becomes "+0530".
                        return time.Remove(time.IndexOf(":"), 1);
                    }
                case AST.timeToken.Tags.TIME_ZONE_UPPER:
                    return string.Format("{0:zzz}", dateTime);

                default:
                    {
                        // Tokens that are not time fields are rendered by the shared text
                        // formatter, which receives the original input rather than the converted
                        // time.
                        var operand = tt as AST.timeToken.TIME_COMMON_TOKEN;
                        return TextFormatter.outputFormatCommonToken(operand.item, input);
                    }
            }
        }
    }
}
