using Microsoft.Win32.SafeHandles;

namespace Mirilix.Studio.Management.Win32Extensions
{
    /// <summary>
    /// Logon token returned by NativeMethods.LogonUser; closed with CloseHandle when disposed.
    /// </summary>
    public sealed class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeTokenHandle()
            : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(this.handle);
        }
    }
}
