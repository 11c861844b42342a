/*
 * Records which part of a breadcrumb was clicked: nothing, the directory or the arrow.
 */
namespace Mirilix.Plugins.UI.WinForms.Breadcrumb
{
    public enum MouseClickState
    {
        None,
        Directory,
        Arrow
    }
}
