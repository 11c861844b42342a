using System.Windows.Forms;
using Mirilix.Core.Utilities;

namespace Mirilix.Framework.Dependencies
{
    /// <summary>
    /// Extensions for shared Core and PDF classes to add Windows specific functionality.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Gets a IMainThreadInvoker instance for the current Control instance.
        /// </summary>
        /// <param name="pControl">Control instance.</param>
        /// <returns>IMainThreadInvoker instance.</returns>
        public static IMainThreadInvoker GetInvoker(this Control pControl)
        {
            // A new wrapper is created on every call; it holds the control, so invokes go through
            // that control's handle and fail if the handle has not been created or is disposed.
            return new WinMainThreadInvoker(pControl);
        }
    }
}
