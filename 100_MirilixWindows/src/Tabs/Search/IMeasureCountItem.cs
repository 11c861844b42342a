namespace Mirilix.Windows.Tabs.Search
{
    /// <summary>
    /// An entry of the search panel's count list: a group title (SearchActionMeasureCountHeader) or
    /// a count tool (SearchActionMeasureCount), listed in one collection.
    /// </summary>
    public interface IMeasureCountItem
    {
    }
}
