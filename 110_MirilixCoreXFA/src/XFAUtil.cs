/*
 * Holds a shared en-US culture, built with user overrides disabled, together with its number and
 * date formats, so that formatting done through them does not follow the machine's regional
 * settings.
 */
using System.Globalization;

namespace Mirilix.Core.XFA
{
    static class XFAUtil
    {
        public static CultureInfo ENGLISH_CULTURE_INFO = new CultureInfo("en-US", false);

        public static NumberFormatInfo NFI = ENGLISH_CULTURE_INFO.NumberFormat;

        public static DateTimeFormatInfo DFI = ENGLISH_CULTURE_INFO.DateTimeFormat;
    }
}
