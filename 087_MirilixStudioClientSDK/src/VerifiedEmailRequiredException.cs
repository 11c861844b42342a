/*
 * Exception type for error code 803005. Each constructor passes that fixed code to the
 * StudioException base, with an optional message, inner exception or both, and
 * StudioExceptionFactory returns this type for 803005.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public sealed class VerifiedEmailRequiredException : StudioException
    {
        public VerifiedEmailRequiredException()
            : base(803005)
        {
        }

        public VerifiedEmailRequiredException(string message)
            : base(803005, message)
        {
        }

        public VerifiedEmailRequiredException(Exception innerException)
            : base(803005, innerException)
        {
        }

        public VerifiedEmailRequiredException(string message, Exception innerException)
            : base(803005, message, innerException)
        {
        }
    }
}
