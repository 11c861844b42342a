namespace Mirilix.Windows.Tabs.Markup.Summary
{
    /// <summary>
    /// The possible include totals options
    /// </summary>
    public enum IncludeTotals
    {
        /// <summary>
        /// Controls whether the summary lists markups, totals, or both.
        /// </summary>
        Markups,
        Totals,
        MarkupsAndTotals,
        None
    }
}
