/*
 * Holds a URL, user agent and navigate command for a browser control, with callbacks for the
 * navigating and navigated stages that each receive the browser object, navigation details and
 * URI.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface IWebBrowserUtility
    {
        string Url { get; set; }

        string UserAgent { get; set; }

        IBBCommand BrowserNavigateCommand { get; set; }

        void BrowserNavigated(object browser, WebBrowserNavigation wbn, System.Uri url);

        void BrowserNavigating(object browser, WebBrowserNavigation wbn, System.Uri url);
    }
}
