using System.Globalization;

namespace Mirilix.XFA
{
    /// <summary>
    /// All other commonly used XFA DOMElement functions are listed here
    /// </summary>
    internal static class XFAUtil
    {
        /// <summary>
        /// A fixed en-US culture with user overrides off keeps number formatting the same whatever
        /// the machine's settings.
        /// </summary>
        public static CultureInfo ENGLISH_CULTURE_INFO = new CultureInfo("en-US", false);
        public static NumberFormatInfo NFI = ENGLISH_CULTURE_INFO.NumberFormat;
    }

}
