/*
 * Contract for sub-items handling WinForms mouse-move events with position data, returning a bool.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
  public interface IATLSubItemMouseMove
  {
    bool MouseMove( object sender, MouseEventArgs e );
  }
}
