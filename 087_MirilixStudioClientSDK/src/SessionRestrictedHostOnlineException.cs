using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Raised when a restricted session's host is online.
    /// </summary>
    public class SessionRestrictedHostOnlineException : StudioException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOnlineException"/> class.
        /// </summary>
        public SessionRestrictedHostOnlineException()
            : base(3001)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOnlineException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SessionRestrictedHostOnlineException(string message)
            : base(3001, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOnlineException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public SessionRestrictedHostOnlineException(Exception innerException)
            : base(3001, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionRestrictedHostOnlineException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SessionRestrictedHostOnlineException(string message, Exception innerException)
            : base(3001, message, innerException)
        {
        }
    }
}
