namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// How the blank page preference (DocInsertBlankPageInsertRelativeTo) marks an insertion
    /// relative to the first or the last page; any other value is the page number chosen.
    /// </summary>
    public enum InsertIndicator
    {
        Last = -2,
        First = -1,
    }
}
