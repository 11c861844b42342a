// The nCmdShow values from winuser.h; ServerUtil passes ShowWindow.SW_SHOWNORMAL to
// User32.ShowWindow.
namespace Mirilix.Utilities.Interop
{
  public enum ShowWindow
  {
    SW_HIDE = 0,
    SW_SHOWNORMAL = 1,
    SW_SHOWMINIMIZED = 2,
    SW_SHOWMAXIMIZED = 3,
    SW_SHOWNOACTIVATE = 4,
    SW_SHOW = 5,
    SW_RESTORE = 9,
  }
}
