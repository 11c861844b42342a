/*
 * Formats a time string according to a list of picture-clause time tokens. outputTime parses the
 * input and converts it to the local time zone. It then folds the token list through
 * TokenFormatter, appending each token's text to an accumulator that starts empty.
 * outputFormatTimeToken renders one token by branching on its kind and applying .NET date format
 * strings, passing common tokens on to TextFormatter.
 */
namespace Mirilix.XFA.PictureClause
{
    using AST;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using System;
    using System.Collections.Generic;
    
    public static class TimeFormatter
    {
        public static string outputFormatTimeToken<a>(timeToken tt, string timeZoneID, a input, DateTime dateTime) {
            if (tt.IsTime_full || tt.IsTime_md) {
                // The "hh" and "tt" specifiers give a 12-hour clock with the culture's AM/PM
                // designator, so 13:05:09 becomes "01:05:09 PM" under en-US.
                return string.Format("{0:hh:mm:ss tt}", dateTime);
            }
            else if (tt.IsTime_short || tt.IsTime_mm) {
                return string.Format("{0:hh:mm tt}", dateTime);
            }
            else if (tt.IsTime_medium)
            {
                return string.Format("{0:HH:mm:ss}", dateTime);
            }
            else if (tt.IsTime_short24)
            {
                return string.Format("{0:HH:mm}", dateTime);
            }
            else if (tt.IsTime_of_h)
            {
                // The hour is unpadded: 7 gives "7" and 13 gives "13", but midnight is turned into
                // "00" rather than "0" by the check below.
                string result = string.Format("{0}", dateTime.Hour);
                if (int.Parse(result, LocaleInfo.EN_US_NUMFORMAT) == 0)
                {
                    return "00";
                }
                else
                {
                    return result;
                }
            }
            else if (tt.IsTime_of_hh)
            {
                // Two digits from 00 to 23.
                return string.Format("{0:00}", dateTime.Hour);
            }
            else if (tt.IsTime_of_long_h)
            {
                return string.Format("{0:%h%h%h}", dateTime);
            }
            else if (tt.IsTime_of_long_short_h)
            {
                // Two-digit 24-hour hour, e.g. 09:30 gives "09".
                return dateTime.ToString("HH");
            }
            else if (tt.IsTime_of_long_hh)
            {
                return string.Format("{0:%h%h%h}", dateTime);
            }
            else if (tt.IsTime_of_long_long_h)
            {
                return string.Format("{0:%h%h%h%h}", dateTime);
            }
            else if (tt.IsTime_of_long_short_s)
            {
                return string.Format("{0:%s%s%s}", dateTime);
            }
            else if (tt.IsTime_of_ss)
            {
                // Two-digit seconds, e.g. 5 seconds gives "05".
                return dateTime.ToString("ss");
            }
            else if (tt.IsTime_of_time_zone)
            {
                // The abbreviation table maps a zone id to a tuple whose second and third items
                // are the standard and daylight abbreviations; ids not in the table are returned
                // unchanged.
                if (TimeZones.TimeZonesIdToAbbrev.ContainsKey(timeZoneID))
                {
                    var abbervations = TimeZones.TimeZonesIdToAbbrev[timeZoneID];
                    var standardAbbrev = abbervations.Item2;
                    var daylightAbbrev = abbervations.Item3;
                    // FindSystemTimeZoneById throws if the id is not known to the system.
                    var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneID);
                    if (timeZoneInfo.IsDaylightSavingTime(dateTime))
                    {
                        return daylightAbbrev;
                    }
                    else
                    {
                        return standardAbbrev;
                    }
                }
                else
                {
                    return timeZoneID;
                }
            }
            else if (tt.IsTime_of_time_zone_offset_RFC)
            {
                var result = string.Format("{0:%K%K:%K%K%K}", dateTime);
                // Only the first colon is removed from the result of the pattern that the ISO8601
                // branch below also uses.
                return result.Remove(result.IndexOf(":"), 1);
            }
            else if (tt.IsTime_of_time_zone_offset_ISO8601)
            {
                return string.Format("{0:%K%K:%K%K%K}", dateTime);
            }
            else
            {
                // Any token not matched above is cast as a common token, and the raw input is
                // passed along for it.
                var commonToken = (timeToken.TIME_COMMON_TOKEN)tt;
                return TextFormatter.outputFormatCommonToken(commonToken.Item, input);
            }
        }
        
        /// <summary>
        /// Outputs a formatted time given an input and a pattern.
        /// </summary>
        /// <param name='tpc'>
        /// Time picture clause
        /// </param>
        /// <param name='input'>
        /// String input to format.
        /// </param>
        public static string outputTime<a>(FSharpList<timeToken> tpc, a timeZoneID, string input) {
            var convertedDateTimeUtc = HelperOperations.parseTime(input);
            // Every token sees this local-zone value, so the output reflects the machine's local
            // time.
            var convertedDateTime = TimeZoneInfo.ConvertTime(convertedDateTimeUtc, TimeZoneInfo.Local);
            // Tokens are applied in list order, each appended to the accumulated string; an empty
            // list yields an empty string.
            return ListModule.Fold(new TokenFormatter(input, convertedDateTime), string.Empty, tpc);
        }
        
        [Serializable]
        internal class TokenFormatter : OptimizedClosures.FSharpFunc<string, timeToken, string> {
            public string Input;
            public DateTime ConvertedDateTime;
            
            internal TokenFormatter(string input, DateTime convertedDateTime) {
                this.Input = input;
                this.ConvertedDateTime = convertedDateTime;
            }
            
            public override string Invoke(string state, timeToken token) {
                // The local zone id is always passed, so zone-name tokens describe the machine's
                // zone.
                return string.Format("{0}{1}", state, TimeFormatter.outputFormatTimeToken(token, TimeZoneInfo.Local.Id, this.Input, this.ConvertedDateTime));
            }
        }
    }
}
