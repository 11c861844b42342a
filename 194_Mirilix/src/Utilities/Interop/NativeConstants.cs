// The window class style from winuser.h that FormsUtil reads (NativeConstants.CS_DROPSHADOW).
namespace Mirilix.Utilities.Interop
{
    internal static class NativeConstants
    {
        public const int CS_DROPSHADOW = 0x00020000;
    }
}
