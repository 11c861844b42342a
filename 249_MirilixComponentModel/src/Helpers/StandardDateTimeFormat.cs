using System.Diagnostics.CodeAnalysis;

namespace Mirilix.ComponentModel.Helpers
{
    // cf. https://docs.microsoft.com/en-us/dotnet/standard/base-types/custom-date-and-time-format-strings
    // cf. https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings
    /// <summary>
    /// Provides a static utility class containing <see cref="string"/> constants of standard date and time formats.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public static class StandardDateTimeFormat
    {
        /// <summary>
        /// Gets the short date pattern.
        /// </summary>
        public static string ShortDate { get; } = "d";

        /// <summary>
        /// Gets the long date pattern.
        /// </summary>
        public static string LongDate { get; } = "D";

        /// <summary>
        /// Gets the full date short time pattern.
        /// </summary>
        public static string FullDateShortTime { get; } = "f";

        /// <summary>
        /// Gets the full date long time pattern.
        /// </summary>
        public static string FullDateLongTime { get; } = "F";

        /// <summary>
        /// Gets the general date short time pattern.
        /// </summary>
        public static string GeneralDateShortTime { get; } = "g";

        /// <summary>
        /// Gets the general date long time pattern.
        /// </summary>
        public static string GeneralDateLongTime { get; } = "G";

        /// <summary>
        /// Gets the month day pattern.
        /// </summary>
        public static string MonthDay { get; } = "M";

        /// <summary>
        /// Gets the round trip pattern.
        /// </summary>
        public static string RoundTrip { get; } = "O";

        /// <summary>
        /// Gets the RFC1123 pattern.
        /// </summary>
        public static string RFC1123 { get; } = "R";

        /// <summary>
        /// Gets the sortable date pattern.
        /// </summary>
        public static string SortableDate { get; } = "s";

        /// <summary>
        /// Gets the short time pattern.
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public static string ShortTime { get; } = "t";

        /// <summary>
        /// Gets the long time pattern.
        /// </summary>
        public static string LongTime { get; } = "T";

        /// <summary>
        /// Gets the universal sortable date pattern.
        /// </summary>
        public static string UniversalSortableDate { get; } = "u";

        /// <summary>
        /// Gets the universal full date pattern.
        /// </summary>
        public static string UniversalFullDate { get; } = "U";

        /// <summary>
        /// Gets the year month pattern.
        /// </summary>
        public static string YearMonth { get; } = "Y";
    }
}
