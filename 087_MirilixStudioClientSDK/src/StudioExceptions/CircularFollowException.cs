/*
 * Defines an exception whose error code is fixed to StudioErrors.CircularFollowException. Its four
 * constructors only forward an optional message and inner exception to the StudioException base,
 * with no further logic.
 */
using System;

namespace Mirilix.Studio.Client.SDK.StudioExceptions
{
    public class CircularFollowException : StudioException
    {
        public CircularFollowException()
            : base(StudioErrors.CircularFollowException)
        {
        }

        public CircularFollowException(string message)
            : base(StudioErrors.CircularFollowException, message)
        {
        }

        public CircularFollowException(Exception innerException)
            : base(StudioErrors.CircularFollowException, innerException)
        {
        }

        public CircularFollowException(string message, Exception innerException)
            : base(StudioErrors.CircularFollowException, message, innerException)
        {
        }
    }
}
