namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// The detail columns of a tool set item, by which a tool set is sorted and whose cells are
    /// refreshed when an item's value changes. All stands for every column at once.
    /// </summary>
    public enum ToolSetColumnEnum
    {
        Subject,
        Comment,
        Label,
        Layer,
        All
    }
}
