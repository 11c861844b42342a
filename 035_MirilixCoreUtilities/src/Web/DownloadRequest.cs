namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Download request information.
    /// </summary>
    public class DownloadRequest
    {
        /// <summary>
        /// Initializes information about download request.
        /// </summary>
        /// <param name="url">Downloaded file url.</param>
        /// <param name="suggestedName">File name from dialog.</param>
        /// <param name="fullPath">File path from localstorage.</param>
        /// <param name="mimeType">File mime type</param>
        public DownloadRequest(string url, string suggestedName, string fullPath, string mimeType)
        {
            // No argument is checked, so any of these values may be null.
            Url = url;
            SuggestedName = suggestedName;
            FullPath = fullPath;
            MimeType = mimeType;
        }

        /// <summary>
        /// Gets url.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Gets suggested name in a file dialog.
        /// </summary>
        public string SuggestedName { get; private set; }

        /// <summary>
        /// Gets full path.
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        /// Gets mime type.
        /// </summary>
        public string MimeType { get; private set; }
    }
}
