/*
 * Picks the insertion reference: the first, the last, or a custom position.
 */
namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public enum InsertRelativeTo
    {
        First,
        Last,
        Custom,
    }
}
