using System;
using System.IO;
using Mirilix.Core.Utilities.Dependencies;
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

        /// <summary>
        /// The user data folder the program's browsers share (their cache, cookies and sign-ins).
        /// </summary>
        public static string GetCachePath()
        {
            return Path.Combine(UtilitiesFactory.Worker.LogFolder, ChromiumBrowserFactory._userDataFolderName);
        }

        /// <summary>
        /// The file in the program's log folder that a browser's log of the given name is written to.
        /// </summary>
        public static string GetLogsPath(string pLogName)
        {
            return Path.Combine(UtilitiesFactory.Worker.LogFolder, pLogName + ".log");
        }
    }
}
