/*
 * Tells whether a click hit nothing, a directory or an arrow.
 */
namespace Mirilix.Windows.UI.WinForms.Breadcrumb
{
    public enum MouseClickState
    {
        None,
        Directory,
        Arrow,
    }
}
