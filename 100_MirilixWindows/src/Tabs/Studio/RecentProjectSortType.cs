namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Sort orders for the recent projects list.
    /// </summary>
    public enum RecentProjectSortType
    {
        ByDateCreated,
        ByName,
        ByID
    }
}
