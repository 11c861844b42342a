/*
 * Lists file selector sort columns; None is 0, the default value.
 */
namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public enum FileSelectorSortColumn
    {
        None = 0,
        Text,
        Size,
    }
}
