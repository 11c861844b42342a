namespace Mirilix.Q.API
{
    /// <summary>
    /// Represents the status of the last request to the server.
    /// </summary>
    public class RequestResult
    {
        /// <summary>
        /// If an error occurs with the last request, this value will hold the corresponding error code.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Pro Server error message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Pro API RequestName associated with this result.
        /// </summary>
        public RequestName RequestName { get; set; }

        /// <summary>
        /// A new result starts as the "nothing happened yet" state, with no error code, an empty
        /// message and no request name.
        /// </summary>
        public RequestResult()
        {
            ErrorCode = 0;
            // Set to empty rather than null so callers can read the message without a null check.
            ErrorMessage = string.Empty;
            // None is the first member of RequestName, so it is also the default when no request
            // has run.
            RequestName = RequestName.None;
        }
    }
}
