/*
 * Sets how often documents are closed: None, once per page, or once per document.
 */
namespace Mirilix.Windows.Dialogs.TestDialogs
{
    public enum BombardmentCloseOptionEnum
    {
        None,
        OncePerPage,
        OncePerDocument,
    }
}
