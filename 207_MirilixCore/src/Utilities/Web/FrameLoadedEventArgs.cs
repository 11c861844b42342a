using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// <see cref="EventArgs"/> for load frame event, where frame may be
    /// a page or any frame inside the page.
    /// </summary>
    [DebuggerDisplay("FrameLoadedEventArgs httpStatus {HttpStatusCode}, {Url}")]
    [SuppressMessage("ReSharper", "1030", Justification = "Fine")]
    public class FrameLoadedEventArgs : EventArgs
    {
        /// <summary>
        /// url and htmlElementProvider must not be null. Use NullHtmlElementProvider.Default when
        /// there is no element data. httpStatusCode is stored without range checks.
        /// </summary>
        public FrameLoadedEventArgs(string url, int httpStatusCode, IHtmlElementProvider htmlElementProvider)
        {
            Url = url ?? throw new ArgumentNullException(nameof(url));
            HttpStatusCode = httpStatusCode;
            HtmlElementProvider = htmlElementProvider ?? throw new ArgumentNullException(nameof(htmlElementProvider));
        }

        public string Url { get; }

        public int HttpStatusCode { get; }

        public IHtmlElementProvider HtmlElementProvider { get; }
    }
}
