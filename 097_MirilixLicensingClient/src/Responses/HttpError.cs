namespace Mirilix.Licensing.Client.Responses
{
    /// <summary>
    /// Mirrors the error body returned by failed REST calls. Any field may be null when the server
    /// omits it.
    /// </summary>
    public class HttpError
    {
        /// <summary>
        /// Response message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Detailed exception message
        /// </summary>
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// HTTP exception type
        /// </summary>
        public string ExceptionType { get; set; }

        /// <summary>
        /// Stack Trace
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Detailed message
        /// </summary>
        public string MessageDetail { get; set; }

        /// <summary>
        /// The service's error code; Unknown when the body carries none
        /// </summary>
        public Enums.AuthErrorCode ErrorCode { get; set; }
    }
}
