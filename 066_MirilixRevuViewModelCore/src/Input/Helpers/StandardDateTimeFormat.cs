namespace Mirilix.Revu.ViewModel.Core.Input.Helpers
{
    /// <summary>
    /// Strings that represent pre-defined <see cref="System.DateTime"/> format.
    /// For more details, see https://msdn.microsoft.com/en-us/library/az4se3k1(v=vs.110).aspx
    /// </summary>
    /// <remarks>
    /// Because of the way WPF bindings work, property initializers must be used
    /// to define format strings.
    /// </remarks>
    public static class StandardDateTimeFormat
    {
        /// <summary>
        /// Short date pattern.
        /// </summary>
        public static string ShortDate { get { return "d"; } }

        /// <summary>
        /// Long date pattern.
        /// </summary>
        public static string LongDate { get { return "D"; } }

        /// <summary>
        /// Full date/time (short time) pattern.
        /// </summary>
        public static string FullDateShortTime { get { return "f"; } }

        /// <summary>
        /// Full date/time (long time) pattern.
        /// </summary>
        public static string FullDateLongTime { get { return "F"; } }

        /// <summary>
        /// General date/time (short time) pattern.
        /// </summary>
        public static string GeneralDateShortTime { get { return "g"; } }

        /// <summary>
        /// General date/time (long time) pattern.
        /// </summary>
        public static string GeneralDateLongTime { get { return "G"; } }

        /// <summary>
        /// Month/day pattern.
        /// </summary>
        public static string MonthDay { get { return "M"; } }

        /// <summary>
        /// Round-trip date/time pattern.
        /// </summary>
        public static string RoundTrip { get { return "O"; } }

        /// <summary>
        /// RFC1123 pattern.
        /// </summary>
        public static string RFC1123 { get { return "R"; } }

        /// <summary>
        /// Sortable date/time pattern.
        /// </summary>
        public static string SortableDate { get { return "s"; } }

        /// <summary>
        /// Short time pattern.
        /// </summary>
        public static string ShortTime { get { return "t"; } }

        /// <summary>
        /// Long time pattern.
        /// </summary>
        public static string LongTime { get { return "T"; } }

        /// <summary>
        /// Universal sortable date/time pattern.
        /// </summary>
        public static string UniversalSortableDate { get { return "u"; } }

        /// <summary>
        /// Universal full date/time pattern.
        /// </summary>
        public static string UniversalFullDate { get { return "U"; } }

        /// <summary>
        /// Year month pattern.
        /// </summary>
        public static string YearMonth { get { return "Y"; } }
    }
}
