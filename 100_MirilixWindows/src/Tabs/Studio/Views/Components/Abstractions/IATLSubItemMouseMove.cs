/*
 * Handles mouse-move on a sub-item and returns a bool; MouseEventArgs gives the implementer the
 * pointer position.
 */
using System.Windows.Forms;
namespace Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions
{
    public interface IATLSubItemMouseMove
    {
        bool MouseMove(object sender, MouseEventArgs e);
    }
}
