namespace Mirilix.Core.SharedUtilities
{
    using System.Globalization;

    public static class NumberUtil
    {
        #region Constants

        public const float BB_FLOAT_EPSILON = 0.00001f;
       
        /// <summary>
        /// Characters that may appear between digits: comma, period, right single quotation mark,
        /// and no-break space.
        /// </summary>
        public static readonly char[] Delimiters = { ',', '.', '’', '\u00A0' };

        #endregion Constants

        #region Properties

        public static char DecimalSeparator
        {
            get
            {
                var val = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                // A separator longer than one character cannot be returned as a char, so the US
                // default is used in that case.
                return (val.Length == 1) ? val[0] : '.';
            }
        }

        public static char NumberGroupSeparator
        {
            get
            {
                var val = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
                return (val.Length == 1) ? val[0] : ',';
            }
        }

        #endregion Properties

        #region Static Fields

        /// <summary>
        /// Always use numbers in North American format
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US").NumberFormat;
        #endregion Static Fields

        #region Methods

        public static string TrimNumericString(string value)
        {
            // When the group separator is a no-break space, ordinary spaces are also removed,
            // since typed text often uses them in place of it.
            if (NumberGroupSeparator == 160)
                value = value.Replace(" ", "");
            return value.Replace(NumberGroupSeparator.ToString(), "");
        }

        /// <summary>
        /// Normalize the delimiters based on the current locale
        /// the algorithm will not replace anything if multiple types of delimiters are in a string (such as 1,234.56)
        /// </summary>
        /// <param name="value">The numeric string to normalize</param>
        /// <returns>the string normalized to the current locale</returns>
        public static string LocalizeNumericString(string value)
        {
            // Counts the distinct delimiter kinds present and stops as soon as two are found.
            int numDelimitersPresent = 0;
            foreach (var delim in NumberUtil.Delimiters)
            {
                if (value.Contains(delim.ToString()))
                {
                    numDelimitersPresent++;
                }
                if (numDelimitersPresent >= 2)
                {
                    // multiple delimiters, we don't know which ones to replace
                    return value;
                }
            }
            
            var delimToReplaceWith = NumberUtil.DecimalSeparator;
            foreach (var delimToReplace in NumberUtil.Delimiters)
            {
                // With at most one kind of delimiter present, every occurrence becomes the local
                // decimal separator. For example, "1,5" becomes "1.5" in a US locale, and so does
                // "1,000".
                value = value.Replace(delimToReplace, delimToReplaceWith);
            }

            return value;
        }
        #endregion Methods
    }
}
