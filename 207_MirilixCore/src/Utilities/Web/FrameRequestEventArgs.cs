using System;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Cancelable <see cref="EventArgs"/> for a frame request event, where frame may be
    /// a page or any frame inside the page.
    /// </summary>
    public class FrameRequestEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Handlers set Cancel to stop the request for Url. A null url throws.
        /// </summary>
        public FrameRequestEventArgs(string url)
        {
            Url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public string Url { get; }
    }
}
