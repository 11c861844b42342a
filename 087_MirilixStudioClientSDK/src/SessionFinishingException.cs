/*
 * Exception type for error code 11005. Each constructor passes that fixed code to the
 * StudioException base, with an optional message, inner exception or both, and
 * StudioExceptionFactory returns this type for 11005.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public sealed class SessionFinishingException : StudioException
    {
        public SessionFinishingException()
            : base(11005)
        {
        }

        public SessionFinishingException(string message)
            : base(11005, message)
        {
        }

        public SessionFinishingException(Exception innerException)
            : base(11005, innerException)
        {
        }

        public SessionFinishingException(string message, Exception innerException)
            : base(11005, message, innerException)
        {
        }
    }
}
