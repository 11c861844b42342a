using System;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Represents frame loaded event arguments.
    /// </summary>
    public class FrameLoadedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FrameLoadedEventArgs"/> class.
        /// </summary>
        /// <param name="url">The frame URL.</param>
        /// <param name="httpStatusCode">The http status code.</param>
        /// <param name="htmlElementProvider">The html element provider.</param>
        public FrameLoadedEventArgs(string url, int httpStatusCode, IHtmlElementProvider htmlElementProvider)
        {
            // Url and the provider are required; an empty URL string is accepted.
            Url = url ?? throw new ArgumentNullException("url");
            HttpStatusCode = httpStatusCode;
            // Pass NullHtmlElementProvider.Default rather than null when no page values are
            // available.
            HtmlElementProvider = htmlElementProvider ?? throw new ArgumentNullException("htmlElementProvider");
        }

        /// <summary>
        /// Gets the frame URL.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Gets the http status code.
        /// </summary>
        public int HttpStatusCode { get; }

        /// <summary>
        /// Gets the HTML element provider.
        /// </summary>
        public IHtmlElementProvider HtmlElementProvider { get; }
    }
}
