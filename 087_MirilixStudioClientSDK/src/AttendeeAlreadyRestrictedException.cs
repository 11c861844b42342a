/*
 * Defines an exception carrying StudioErrors.AttendeeIsRestricted. AttendeeRestrictedException
 * uses the same code, so only the exception type, not the code, separates the two. Its
 * constructors just forward message and inner exception.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AttendeeAlreadyRestrictedException : StudioException
    {
        public AttendeeAlreadyRestrictedException()
            : base(StudioErrors.AttendeeIsRestricted)
        {
        }

        public AttendeeAlreadyRestrictedException(string message)
            : base(StudioErrors.AttendeeIsRestricted, message)
        {
        }

        public AttendeeAlreadyRestrictedException(Exception innerException)
            : base(StudioErrors.AttendeeIsRestricted, innerException)
        {
        }

        public AttendeeAlreadyRestrictedException(string message, Exception innerException)
            : base(StudioErrors.AttendeeIsRestricted, message, innerException)
        {
        }
    }

    
}
