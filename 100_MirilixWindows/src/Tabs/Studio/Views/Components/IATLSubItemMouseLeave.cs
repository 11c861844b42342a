/*
 * Contract for sub-items notified when the mouse leaves; nothing is returned.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
  public interface IATLSubItemMouseLeave
  {
    void MouseLeave(object sender, EventArgs e);
  }
}
