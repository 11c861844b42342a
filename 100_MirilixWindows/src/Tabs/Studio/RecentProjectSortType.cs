namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Sort orders for the recent projects list.
    /// </summary>
    public enum RecentProjectSortType
    {
        ByDateCreated,
        ByName,
        ByID,

        // the short names the recent section's sort menu uses
        Date = ByDateCreated,
        Name = ByName,
        ID = ByID
    }
}
