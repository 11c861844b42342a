using Mirilix.Core.Utilities.Authenticators;
using System;
using System.Threading.Tasks;

namespace Mirilix.Plugins.UI
{
    /// <summary>
    /// Holds the callbacks and flags that a login browser window reads while it navigates.
    /// </summary>
    public class WebBrowserNavigation
    {
        /// <summary>
        /// Login was successful and the window should close.
        /// </summary>
        public bool CloseWindow { get; set; }
        
        /// <summary>
        /// User is logged into the website.
        /// </summary>
        public bool LoggedIn { get; set; }

        /// <summary>
        /// Call the navigation function of the WebBrowser if the URI matches our expectations.
        /// </summary>
        public Func<string, BrowserNavigationResult> NavFunc { get; set; }
        
        /// <summary>
        /// Tries to log in the user to the service.
        /// </summary>
        public Func<Uri, Task<bool>> AttemptLogin { get; set; }
        
        /// <summary>
        /// Logs in the user from the authstring navigation.
        /// </summary>
        public Action<string, string, TimeSpan?, Uri> LogIn { get; set; }
    }
}
