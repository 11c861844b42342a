namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Sort orders for the recent sessions list.
    /// </summary>
    public enum RecentSessionSortType
    {
        ByDate,
        ByName,
        ByID,

        // the short names the recent section's sort menu uses
        Date = ByDate,
        Name = ByName,
        ID = ByID
    }
}
