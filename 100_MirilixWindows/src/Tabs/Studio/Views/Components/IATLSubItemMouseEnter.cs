/*
 * Contract for sub-items notified when the mouse enters; nothing is returned.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
  public interface IATLSubItemMouseEnter
  {
    void MouseEnter(object sender, EventArgs e);
  }
}
