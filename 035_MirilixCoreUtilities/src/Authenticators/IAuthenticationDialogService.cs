using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// An enum to control the navigation on a Browser object between either navigating to the page or closing the dialog.
    /// </summary>
    public enum BrowserNavigationResult
    {
        /// <summary>
        /// Take no action.
        /// </summary>
        Ignore,
        /// <summary>
        /// Attempt a login via an Uri supplied in "attemptLogin"
        /// </summary>
        AttemptLogin,
        /// <summary>
        /// Force close the window, and return.
        /// </summary>
        CloseImmediately
    }

    /// <summary>
    /// A wrapper around Dialog-related activity. This wrapper will allow the application to open up WebBrowser controls or Modal boxes,
    /// with callback commands by the authentication process.
    /// </summary>
    public interface IAuthenticationDialogService
    {
        /// <summary>
        /// Shows the authentication dialog as well as regulates processing of navigating URL's to verify authentication.
        /// </summary>
        /// <param name="url">The URL to navigate to</param>
        /// <param name="getBrowserDialogTitle">Function to get dialog's title</param>
        /// <param name="onNavigated">Action to do after the dialog is navigated to a URL (brand specific)</param>
        /// <param name="onNavigating">Action to do when the dialog is navigating to a URL (brand specific)</param>
        /// <param name="attemptLogin">Async call to proplerly attempt the reauthentication process. If the authentication completes within Attempt, it should return true.
        /// Otherwise, it should return false. This is useful for navigating URLs regarding to ADFS or something in between other states to prevent premature login termination.</param>
        /// <param name="loggedIn">Action to do when the user was logged in successfully, either logging in for the first time or refreshing their ticket.</param>
        /// <param name="userAgent"></param>
        /// <param name="noPrompt">If true, don't prompt the user.  This is useful when authentication should be silent.</param>
        /// <returns>True if the user logged in successfully.  False otherwise.</returns>
        Task<bool> ShowBrowserDialog(string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated, Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin, Action<string, string, TimeSpan?, Uri> loggedIn, string userAgent, bool noPrompt);

        /// <summary>
        /// Shows web dialog
        /// </summary>
        /// <param name="title">dialog title</param>
        /// <param name="url">url to navigate to</param>
        /// <param name="frameRequest">function to determine what to do with a FrameRequest</param>
        /// <param name="frameLoaded">function to determine what to do when loading a frame</param>
        /// <param name="userAgent"></param>
        /// <param name="noPrompt">If true, don't prompt the user.  This is useful when authentication should be silent.</param>
        /// <returns>task holding value that indicates success</returns>
        Task ShowWebDialog(string title, string url, Func<FrameRequestEventArgs, bool> frameRequest, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt);

        /// <summary>
        /// Shows the switched email error.
        /// </summary>
        /// <param name="expected">expected email of user</param>
        /// <param name="actual">email of user attempting to login</param>
        /// <returns>true is user wants to continue, false to login again with expected user</returns>
        bool ShowSwitchedEmailError(string expected, string actual);
    }
}
