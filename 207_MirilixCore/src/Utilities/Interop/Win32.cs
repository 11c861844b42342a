// Window message ids (winuser.h) that the framework's custom frame filters by name.
namespace Mirilix.Core.Utilities.Interop
{
    public static class Win32
    {
        public static class MessageId
        {
            public const int WM_SYSKEYDOWN = 0x0104;
            public const int WM_SYSKEYUP = 0x0105;
        }
    }
}
