using System;
using Mirilix.Core.Utilities.Web;
using Microsoft.Web.WebView2.Core;

namespace Mirilix.Windows.Chromium
{
    /// <summary>
    /// The embedded browsers' runtime on this machine.
    /// </summary>
    public static class BrowserManager
    {
        /// <summary>
        /// True with the installed WebView2 runtime's version; false with the reason where none is
        /// installed or it cannot be asked.
        /// </summary>
        public static bool TryGetWebViewRuntimeVersion(out string version, out Exception exception)
        {
            try
            {
                version = CoreWebView2Environment.GetAvailableBrowserVersionString();
                exception = null;
                return !string.IsNullOrEmpty(version);
            }
            catch (Exception e)
            {
                version = null;
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// True where a fixed-version runtime stands in the engine folder, which the browsers then
        /// start from instead of the installed one.
        /// </summary>
        public static bool IsFixedRuntimeAvailable => ChromiumBrowserFactory.HasFixedRuntime(ChromiumManager.CreatePath());

        /// <summary>
        /// While set, the sign-in window starts its browser with verbose logging; it holds for this
        /// run of the program only.
        /// </summary>
        public static bool SignInDebugging { get; set; }
    }
}
