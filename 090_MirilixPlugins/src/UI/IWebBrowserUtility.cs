/*
 * Holds the URL, user agent and navigate command for a browser and takes its navigating and
 * navigated callbacks; the navigating callback also gets a ref abort flag.
 */
namespace Mirilix.Plugins.UI
{
    using System;
    using Mirilix.Core.Utilities;

    public interface IWebBrowserUtility
    {
        string Url { get; set; }

        string UserAgent { get; set; }

        IBBCommand BrowserNavigateCommand { get; set; }

        void BrowserNavigated(object browser, WebBrowserNavigation wbn, Uri url);

        void BrowserNavigating(object browser, WebBrowserNavigation wbn, Uri url, ref bool abort);
    }
}
