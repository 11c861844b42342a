namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enum that defines what to sort a list of Recent Sessions by
    /// </summary>
    public enum RecentSessionSortType
    {
        /// <summary>
        /// Orders the recent session list.
        /// </summary>
        ByDate,
        ByName,
        ByID
    }
}
