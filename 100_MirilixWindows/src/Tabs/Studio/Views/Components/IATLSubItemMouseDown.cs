/*
 * Contract for sub-items handling WinForms mouse-down events and returning a bool.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
  public interface IATLSubItemMouseDown
  {
    bool MouseDown(object sender, MouseEventArgs e);
  }
}
