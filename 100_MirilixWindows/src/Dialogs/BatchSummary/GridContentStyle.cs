namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// The layout of a markup's entry in the PDF summary, as stored in the MarkupSummaryStyle preference
    /// </summary>
    public enum GridContentStyle
    {
        context = 0
    }
}
