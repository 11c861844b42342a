/*
 * Parses hexadecimal digits without a "0x" prefix into an int, so "FF" gives 255.
 */
using System.Globalization;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class StringExtensions
    {
        public static int ToIntFromHexString(this string pString)
        {
            return int.Parse(pString, NumberStyles.HexNumber);
        }
    }
}
