using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Raised when a restricted session's host is offline.
    /// </summary>
    public class SessionRestrictedHostOfflineException : StudioException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOfflineException"/> class.
        /// </summary>
        public SessionRestrictedHostOfflineException()
            : base(3002)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOfflineException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SessionRestrictedHostOfflineException(string message)
            : base(3002, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOfflineException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public SessionRestrictedHostOfflineException(Exception innerException)
            : base(3002, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOfflineException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SessionRestrictedHostOfflineException(string message, Exception innerException)
            : base(3002, message, innerException)
        {
        }
    }
}
