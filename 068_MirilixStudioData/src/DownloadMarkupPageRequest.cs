namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Defines the request for the DownloadMarkupPage operation.
    /// </summary>
    public class DownloadMarkupPageRequest
    {
        /// <summary>
        /// The user session token of the requester.
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// The public Studio session ID of the session.
        /// </summary>
        public string PublicSessionID { get; set; }

        /// <summary>
        /// The ID of the document.
        /// </summary>
        public int DocumentID { get; set; }

        /// <summary>
        /// The ID of the markup after which results begin.
        /// </summary>
        public int FromID { get; set; }

        /// <summary>
        /// The number of markups to return.
        /// </summary>
        public int? count { get; set; }
    }
}
