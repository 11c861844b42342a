/*
 * Handles mouse-down on a sub-item with the usual event signature and returns a bool to the
 * caller.
 */
using System.Windows.Forms;
namespace Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions
{
    public interface IATLSubItemMouseDown
    {
        bool MouseDown(object sender, MouseEventArgs e);
    }
}
