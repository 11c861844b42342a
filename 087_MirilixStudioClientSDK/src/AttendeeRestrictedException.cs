/*
 * Defines an exception carrying StudioErrors.AttendeeIsRestricted, the same code as
 * AttendeeAlreadyRestrictedException, so code checks match both and only the type tells them
 * apart.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AttendeeRestrictedException : StudioException
    {
        public AttendeeRestrictedException()
            : base(StudioErrors.AttendeeIsRestricted)
        {
        }

        public AttendeeRestrictedException(string message)
            : base(StudioErrors.AttendeeIsRestricted, message)
        {
        }

        public AttendeeRestrictedException(Exception innerException)
            : base(StudioErrors.AttendeeIsRestricted, innerException)
        {
        }

        public AttendeeRestrictedException(string message, Exception innerException)
            : base(StudioErrors.AttendeeIsRestricted, message, innerException)
        {
        }
    }
    
}
