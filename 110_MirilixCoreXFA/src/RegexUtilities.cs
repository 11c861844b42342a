/*
 * Checks one email address against a fixed regular expression, case-insensitively, with a 250 ms
 * match timeout. Null or empty input and a timed-out match both return false.
 */
using System;
using System.Text.RegularExpressions;

namespace Mirilix.Core.XFA
{
    public class RegexUtilities
    {
        public static bool IsValidEmail(string emailAddress)
        {
            if (string.IsNullOrEmpty(emailAddress))
                return false;

            try
            {
                // The pattern is anchored at both ends, so an address with a leading or trailing
                // space fails.
                return Regex.IsMatch(emailAddress, @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
