/*
 * Converts nullable DateTimeOffset values to and from text: values are written in the invariant
 * round-trip "O" format and null as an empty string, while null or unparseable text reads back as
 * null.
 */
using System;
using System.Globalization;

namespace Mirilix.Studio.Services.MarkupCache.StringConverters
{
    public static class DateTimeOffsetStringConverter
    {
        public static DateTimeOffset? FromString(string str)
        {
            if (str is null)
            {
                return null;
            }
            return DateTimeOffset.TryParse(str, out DateTimeOffset dateTimeOffset) ? dateTimeOffset : (DateTimeOffset?)null;
        }

        public static string ToString(DateTimeOffset? dateTimeOffset)
        {
            return dateTimeOffset?.ToString("O", CultureInfo.InvariantCulture) ?? string.Empty;
        }
    }
}
