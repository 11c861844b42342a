// Window message numbers from winuser.h that TextBoxSearch reads (Messages.WM_PAINT,
// Messages.WM_CTLCOLORSTATIC).
namespace Mirilix.Utilities.GUI
{
    internal static class Messages
    {
        public const int WM_PAINT = 0x000F;
        public const int WM_CTLCOLORSTATIC = 0x0138;
    }
}
