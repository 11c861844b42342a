using System;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Represents arguments for a page load state event.
    /// </summary>
    public class PageLoadStateEventArgs : EventArgs
    {
        /// <summary>
        /// Possible the page content status.
        /// </summary>
        public enum EnumPageLoadStatus
        {
            /// <summary>
            /// Loading the page.
            /// </summary>
            Loading = 0,

            /// <summary>
            /// The page is loaded.
            /// </summary>
            Loaded = 1
        }

        /// <summary>
        /// The page content status.
        /// </summary>
        public EnumPageLoadStatus PageLoadStatus;

        /// <summary>
        /// Returns true if page is fully loaded successful.
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// The constructor.
        /// </summary>
        public PageLoadStateEventArgs(EnumPageLoadStatus pageLoadStatus, bool isSuccess)
        {
            // Loading normally pairs with IsSuccess false. The flag only matters once the status
            // is Loaded.
            PageLoadStatus = pageLoadStatus;
            IsSuccess = isSuccess;
        }
    }
}
