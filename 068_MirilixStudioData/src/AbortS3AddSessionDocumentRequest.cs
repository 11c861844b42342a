namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class representing an abort of the operation to add a session document from S3.
    /// </summary>
    public class AbortS3AddSessionDocumentRequest
    {
        /// <summary>
        /// Request data for aborting an S3 session document add; the matching operation always
        /// rejects it.
        /// </summary>
        private string _userToken;

        /// <summary>
        /// User token given to the client after it beginss adding a session document to an S3 content host.
        /// </summary>
        public string UserToken
        {
            get
            {
                return _userToken;
            }
            set
            {
                _userToken = value;
            }
        }

        private string _publicSessionID;

        /// <summary>
        /// Public session identifier.
        /// </summary>
        public string PublicSessionID
        {
            get
            {
                return _publicSessionID;
            }
            set
            {
                _publicSessionID = value;
            }
        }

        /// <summary>
        /// Zero when the client omits it; no lookup validates the ID.
        /// </summary>
        private int _documentID;

        /// <summary>
        /// Document id for the session document.
        /// </summary>
        public int DocumentID
        {
            get
            {
                return _documentID;
            }
            set
            {
                _documentID = value;
            }
        }
    }
}
