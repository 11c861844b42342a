/*
 * Places an insertion after or before a reference; After is 0.
 */
namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public enum InsertLocation
    {
        After,
        Before,
    }
}
