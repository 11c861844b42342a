/*
 * Sets how often documents are saved: None, once per page, or once per document.
 */
namespace Mirilix.Windows.Dialogs.TestDialogs
{
    public enum BombardmentSaveOptionEnum
    {
        None,
        OncePerPage,
        OncePerDocument,
    }
}
