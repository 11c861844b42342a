/*
 * Caches Regex objects by pattern and exposes one that recognizes subset-style font names.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DradeZa.Util
{
    static class RegexUtil
    {
        /// <summary>
        /// Six uppercase letters, a plus sign, then at least one more character: ABCDEF+Arial
        /// matches, while ABCDE+Arial and ABCDEF+ do not.
        /// </summary>
        private const string PATTERN_FONT_SUBSET_NAME =
            "^[A-Z]{6}\\+.+";

        /// <summary>
        /// A match that runs past 250 ms throws RegexMatchTimeoutException.
        /// </summary>
        private static System.TimeSpan _regexTimeOut = System.TimeSpan.FromMilliseconds(250);

        private static Dictionary<string, Regex> _regexDic = new Dictionary<string, Regex>();

        /// <summary>
        /// The cache key is the pattern alone, so a later call with the same pattern but other
        /// options or timeout gets the first Regex.
        /// </summary>
        private static Regex Get(string pPattern, RegexOptions pRegexOptions, System.TimeSpan pTimeOut)
        {
            Regex _regex;
            if (_regexDic.TryGetValue(pPattern, out _regex) == false)
            {
                _regex = new Regex(pPattern, pRegexOptions, pTimeOut);
                _regexDic[pPattern] = _regex;
            }
            return _regex;
        }

        public static Regex FontSubsetName
        {
            get
            {
                return Get(PATTERN_FONT_SUBSET_NAME, RegexOptions.None, _regexTimeOut);
            }
        }
    }
}
