using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.AdminPortal.HtmlHelpers
{
    public static class Sanitizer
    {
        private static HashSet<char> BadCharacters = new HashSet<char> { '>', '<', '(', ')', '[', ']', '\'', '"', ';', '|' };
        /// <summary>
        /// Takes a string and checks against a blacklist. If the entire string is valid
        /// then it is returned, else we return an empty string.
        /// 
        /// Note: (>, <, (, ), [, ], ', ", ;, |) are all blacklisted characters.
        /// 
        /// </summary>
        public static string Sanitize(string input)
        {
            var retVal = input;
            // A single blacklisted character rejects the whole string; nothing is stripped. The
            // input must not be null, because Any throws on a null source.
            if (input.Any(c => BadCharacters.Contains(c)))
            {
                retVal = string.Empty;
            }
            return retVal;
        }
    }
}
