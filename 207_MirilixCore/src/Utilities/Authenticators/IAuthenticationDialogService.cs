/*
 * Shows browser and web dialogs whose course is steered by callbacks the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Core.Utilities.Authenticators
{
    public interface IAuthenticationDialogService
    {
        /// <summary>
        /// onNavigating and onNavigated sort each URL into a BrowserNavigationResult. attemptLogin
        /// takes a Uri and resolves to a bool, and loggedIn receives two strings, an optional
        /// TimeSpan and a Uri.
        /// </summary>
        Task<bool> ShowBrowserDialog(string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated,
            Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin, Action<string, string, TimeSpan?, Uri> loggedIn,
            string userAgent, bool noPrompt);

        /// <summary>
        /// frameRequest answers synchronously, while frameLoaded answers through a
        /// Task&lt;bool&gt;.
        /// </summary>
        Task ShowWebDialog(string title, string url, Func<FrameRequestEventArgs, bool> frameRequest, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded,
            string userAgent, bool noPrompt, bool clearToken);

        /// <summary>
        /// Takes a list of region configs instead of a single URL.
        /// </summary>
        Task ShowSignInWebDialog(List<IRegionConfig> pRegionConfigList, Func<FrameRequestEventArgs, bool> frameRequest,
            Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt);

        /// <summary>
        /// Returns a bool for the expected and actual emails.
        /// </summary>
        bool ShowSwitchedEmailError(string expected, string actual);
    }
}
