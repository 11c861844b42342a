/*
 * Event data for a loaded frame: its URL, HTTP status code and a provider for reading element
 * values. A null URL or provider throws ArgumentNullException, and NullHtmlElementProvider.Default
 * meets the provider requirement where no values exist.
 */
using System;

namespace Mirilix.Core.Utilities.Web
{
    public class FrameLoadedEventArgs : EventArgs
    {
        public FrameLoadedEventArgs(string url, int httpStatusCode, IHtmlElementProvider htmlElementProvider)
        {
            this.Url = url ?? throw new ArgumentNullException(nameof(url));
            this.HttpStatusCode = httpStatusCode;
            this.HtmlElementProvider = htmlElementProvider ?? throw new ArgumentNullException(nameof(htmlElementProvider));
        }

        public string Url { get; }

        public int HttpStatusCode { get; }

        public IHtmlElementProvider HtmlElementProvider { get; }
    }
}
