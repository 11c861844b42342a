using System;
using System.Globalization;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// ToPreciseString, which JSNode and JSConsole call: a number is written in its round-trip form ("R"),
    /// so a value that goes from script to the form model and back as text reads back exactly (no jitter
    /// from a rounded string).
    /// </summary>
    public static class PreciseStringExtensions
    {
        public static string ToPreciseString(this double value, IFormatProvider provider = null)
        {
            return value.ToString("R", provider ?? CultureInfo.InvariantCulture);
        }

        public static string ToPreciseString(this float value, IFormatProvider provider = null)
        {
            return value.ToString("R", provider ?? CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Doubles and floats in round-trip form, other formattable values (numbers, dates) in the
        /// invariant culture, anything else through ToString; null stays null.
        /// </summary>
        public static string ToPreciseString(this object value, IFormatProvider provider = null)
        {
            switch (value)
            {
                case null:
                    return null;
                case double d:
                    return d.ToPreciseString(provider);
                case float f:
                    return f.ToPreciseString(provider);
                case IFormattable formattable:
                    return formattable.ToString(null, provider ?? CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
