/*
 * Defines an exception bound to StudioErrors.AttendeeDoesNotExist. Its four constructors only
 * choose which of a message and an inner exception are passed to StudioException with that code.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AttendeeDoesNotExistException : StudioException
    {
        public AttendeeDoesNotExistException()
            : base(StudioErrors.AttendeeDoesNotExist)
        {
        }

        public AttendeeDoesNotExistException(string message)
            : base(StudioErrors.AttendeeDoesNotExist, message)
        {
        }

        public AttendeeDoesNotExistException(Exception innerException)
            : base(StudioErrors.AttendeeDoesNotExist, innerException)
        {
        }

        public AttendeeDoesNotExistException(string message, Exception innerException)
            : base(StudioErrors.AttendeeDoesNotExist, message, innerException)
        {
        }
    }
    
}
