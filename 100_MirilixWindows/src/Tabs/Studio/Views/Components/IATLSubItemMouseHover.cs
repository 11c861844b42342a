/*
 * Contract for sub-items handling mouse hover, returning a bool unlike enter and leave.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
  public interface IATLSubItemMouseHover
  {
    bool MouseHover(object sender, EventArgs e);
  }
}
