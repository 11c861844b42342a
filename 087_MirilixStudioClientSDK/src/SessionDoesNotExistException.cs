/*
 * Exception type for error code 11003. Each constructor passes that fixed code to the
 * StudioException base, together with an optional message, inner exception or both, and
 * StudioExceptionFactory returns this type for 11003.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public sealed class SessionDoesNotExistException : StudioException
    {
        public SessionDoesNotExistException()
            : base(11003)
        {
        }

        public SessionDoesNotExistException(string message)
            : base(11003, message)
        {
        }

        public SessionDoesNotExistException(Exception innerException)
            : base(11003, innerException)
        {
        }

        public SessionDoesNotExistException(string message, Exception innerException)
            : base(11003, message, innerException)
        {
        }
    }
}
