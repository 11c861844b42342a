using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Mirilix.Core.Utilities
{
    public static class RegexUtil
    {
        #region Constants: Pattern
        /// <summary>
        /// Matches six capital letters, a plus sign and at least one more character, for example
        /// ABCDEF+Arial.
        /// </summary>
        private const string PATTERN_FONT_SUBSET_NAME = @"^[A-Z]{6}\+.+";
        #endregion

        #region Private Methods
        /// <summary>
        /// Caches one Regex per pattern text. The options and timeout of the first call are kept,
        /// so later changes to TimeOut do not affect a pattern that is already cached.
        /// </summary>
        private static Regex Get(string pPattern, RegexOptions pRegexOptions, TimeSpan pTimeOut)
        {
            Regex re;
            lock (_syncRoot)
            {
                if (!_regexDic.TryGetValue(pPattern, out re))
                {
                    re = new Regex(pPattern, pRegexOptions, pTimeOut);
                    _regexDic[pPattern] = re;
                }
            }
            return re;
        }
        #endregion


        #region Private fields
        private static Dictionary<string, Regex> _regexDic = new Dictionary<string, Regex>();
        private static object _syncRoot = new Object();
        #endregion

        #region Public Properties

        /// <summary>
        /// Match timeout in milliseconds; it only applies to patterns that have not been built yet.
        /// </summary>
        public static int TimeOut
        {
            get; set;
        } = 250;

        /// <summary>
        /// From Wiki of iText : when embedding a subset, the text rendering process will rename the font to 	ABCDEF+OriginalFontName 
        /// and replace the original font name with the new name in the /BaseFont in /Font.
        /// </summary>
        public static Regex FontSubsetName { get { return Get(PATTERN_FONT_SUBSET_NAME, RegexOptions.None, TimeSpan.FromMilliseconds(TimeOut)); } }

        #endregion


    }
}
