namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Sort orders for the recent sessions list.
    /// </summary>
    public enum RecentSessionSortType
    {
        ByDate,
        ByName,
        ByID
    }
}
