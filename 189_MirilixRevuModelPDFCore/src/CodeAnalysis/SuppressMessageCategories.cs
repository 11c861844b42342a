namespace Mirilix.Revu.Model.PDF.Core
{
    /// <summary>
    /// Categories named by SuppressMessage attributes.
    /// </summary>
    internal static class SuppressMessageCategories
    {
        public const string PerformanceCategory = "Performance";
    }

    /// <summary>
    /// Check ids named by SuppressMessage attributes: HotPathChecks is the heap allocation
    /// analyzer's boxing check.
    /// </summary>
    internal static class SuppressMessageChecks
    {
        public const string HotPathChecks = "HAA0601:Value type to reference type conversion causing boxing allocation";
    }
}
