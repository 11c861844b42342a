/*
 * Arrow direction for a breadcrumb item, with Invalid set to -1.
 */
namespace Mirilix.Plugins.UI.WinForms.Breadcrumb
{
    public enum ArrowState
    {
        Invalid = -1,
        Right = 0,
        Down = 1
    }
}
