// Written for the build: FormsUtil reads NativeConstants.CS_DROPSHADOW, which stands nowhere in the
// tree (window class style from winuser.h).
namespace Mirilix.Utilities.Interop
{
    internal static class NativeConstants
    {
        public const int CS_DROPSHADOW = 0x00020000;
    }
}
