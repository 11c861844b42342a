using System;
using System.Windows.Input;

namespace Mirilix.Studio.Installer.CustomBA.Views.Utilities
{
    /// <summary>
    /// Put this thing into a "using" statement and it will stop the user from interacting with the host application 
    /// until it is disposed. Useful for preventing the user from doing something disruptive while you are busy doing
    /// something else.
    /// </summary>
    public class SystemBusyResponse : IDisposable
    {
        public SystemBusyResponse()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            // Clears the override rather than restoring an earlier one, so nested instances end the
            // wait cursor at the first Dispose.
            Mouse.OverrideCursor = null;
        }
    }
}
