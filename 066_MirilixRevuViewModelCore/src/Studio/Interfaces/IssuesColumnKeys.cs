namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Lists the column keys for issues.
    /// </summary>
    public static class IssuesColumnKeys
    {
        /// <summary>
        /// Gets the column key for issues id.
        /// </summary>
        public const string Id = "id";

        /// <summary>
        /// Gets the column key for issues title.
        /// </summary>
        public const string Title = "title";
    }
}
