/*
 * Supplies fixed PageRangeFlags combinations for page-range choices and turns a single flag into
 * the name reported to analytics. Each group property is a bitwise OR worked out again on every
 * read. The groups do not depend on one another. ToAnalyticsString matches one exact value at a
 * time, so it suits a single chosen flag rather than a combined mask.
 */
namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// RangeGroups
    /// </summary>
    public static class RangeGroups
    {
        /// <summary>
        /// Default range group
        /// </summary>
        public static PageRangeFlags Default
        {
            get
            {
                // All | Current | Selection | Custom gives 1 + 2 + 4 + 8 = 15.
                return PageRangeFlags.All |
                       PageRangeFlags.Current |
                       PageRangeFlags.Selection |
                       PageRangeFlags.Custom;
            }
        }

        /// <summary>
        /// Default minus all
        /// </summary>
        public static PageRangeFlags DefaultMinusAll
        {
            get
            {
                // Default without the All bit: 2 + 4 + 8 = 14.
                return PageRangeFlags.Current |
                       PageRangeFlags.Selection |
                       PageRangeFlags.Custom;
            }
        }

        /// <summary>
        /// Group containing Even, Odd, Portrait and Landscape
        /// </summary>
        public static PageRangeFlags EvenOddOrientation
        {
            get
            {
                // 32 + 64 + 128 + 256 = 480, the four bits of the Even/Odd/Landscape/Portrait
                // region of the enum.
                return PageRangeFlags.Even | PageRangeFlags.Odd |
                       PageRangeFlags.Landscape | PageRangeFlags.Portrait;
            }
        }

        /// <summary>
        /// First Last
        /// </summary>
        public static PageRangeFlags FirstLast
        {
            // 512 + 1024 = 1536.
            get { return PageRangeFlags.First | PageRangeFlags.Last; }
        }

        /// <summary>
        /// Gets this enum flag in a string format appropriate for Analytics.
        /// </summary>
        /// <param name="flag">The flag to convert.</param>
        /// <returns>The string name of this flag.</returns>
        public static string ToAnalyticsString(this PageRangeFlags flag)
        {
            // Matching is by exact value, so a combination such as Even | Odd (96), or any flag
            // from VisibleMarkups upward, falls to Other.
            switch (flag)
            {
                case PageRangeFlags.All:
                    return "All";
                case PageRangeFlags.Current:
                    return "Current";
                case PageRangeFlags.Selection:
                    // Selection reports as Selected, unlike its enum name, while the separate
                    // Selected flag reports as Other, so these strings cannot be swapped for the
                    // enum's ToString.
                    return "Selected";
                case PageRangeFlags.Custom:
                    return "Custom";
                case PageRangeFlags.CurrentView:
                    return "CurrentView";
                case PageRangeFlags.Even:
                    return "Even";
                case PageRangeFlags.Odd:
                    return "Odd";
                case PageRangeFlags.Landscape:
                    return "Landscape";
                case PageRangeFlags.Portrait:
                    return "Portrait";
                case PageRangeFlags.First:
                    return "First";
                case PageRangeFlags.Last:
                    return "Last";
                default:
                    return "Other";
            }
        }
    }
}
