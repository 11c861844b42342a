using System;
using System.ComponentModel;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Represents the <see cref="IBrowserControl"/> frame request event handler parameters.
    /// </summary>
    public class FrameRequestEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FrameRequestEventArgs"/> class.
        /// </summary>
        /// <param name="url">The url.</param>
        public FrameRequestEventArgs(string url)
        {
            // Setting Cancel on these args asks the browser control to block the frame request.
            Url = url ?? throw new ArgumentNullException("url");
        }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        public string Url { get; }
    }
}
