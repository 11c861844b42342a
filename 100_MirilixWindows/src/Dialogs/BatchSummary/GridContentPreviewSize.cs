namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// The size of the markup previews in the PDF summary, as stored in the MarkupSummaryPreviewSize
    /// preference (the order of the summary dialog's size list)
    /// </summary>
    public enum GridContentPreviewSize
    {
        small = 0,
        medium = 1,
        large = 2,
        none = 3
    }
}
