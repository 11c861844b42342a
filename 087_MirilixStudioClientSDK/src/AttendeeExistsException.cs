/*
 * Defines an exception whose code is always StudioErrors.AttendeeExists. Its four constructors
 * forward an optional message and inner exception to the StudioException base unchanged.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AttendeeExistsException : StudioException
    {
        public AttendeeExistsException()
            : base(StudioErrors.AttendeeExists)
        {
        }

        public AttendeeExistsException(string message)
            : base(StudioErrors.AttendeeExists, message)
        {
        }

        public AttendeeExistsException(Exception innerException)
            : base(StudioErrors.AttendeeExists, innerException)
        {
        }

        public AttendeeExistsException(string message, Exception innerException)
            : base(StudioErrors.AttendeeExists, message, innerException)
        {
        }
    }
}
