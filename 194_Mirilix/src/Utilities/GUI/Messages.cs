// Written for the build: TextBoxSearch reads Messages.WM_PAINT and Messages.WM_CTLCOLORSTATIC; the
// class stands nowhere in the tree (window message numbers from winuser.h).
namespace Mirilix.Utilities.GUI
{
    internal static class Messages
    {
        public const int WM_PAINT = 0x000F;
        public const int WM_CTLCOLORSTATIC = 0x0138;
    }
}
