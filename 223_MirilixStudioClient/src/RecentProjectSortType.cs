namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enum that defines what to sort a list of Recent Studio Project by
    /// </summary>
    public enum RecentProjectSortType
    {
        /// <summary>
        /// Orders the recent project list. Keep it in step with RecentSessionSortType.
        /// </summary>
        ByDateCreated,
        ByName,
        ByID
    }
}
