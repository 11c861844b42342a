/*
 * Contract for a menu bar host: key-down and key-up hooks return bool, key-down also reports
 * through pRevertToOS, and there is a release-focus event.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Bar
{
  public interface IMenuBar
  {
    event Action OnReleaseFocus;

    bool ExtendMenuControl { get; }
    Control MenuControl { get; }

    bool ManualkeyboardAccelerators { get; }

    bool MenuKeyDown(Keys pKeys, out bool pRevertToOS);


    bool MenuKeyUp(Keys pKeys);

    bool SolidMenuColor { get; }
  }
}
