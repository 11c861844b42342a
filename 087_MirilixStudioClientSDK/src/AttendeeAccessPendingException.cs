/*
 * Defines an exception bound to StudioErrors.AttendeeAccessPending. Its four constructors only
 * choose which of a message and an inner exception are handed to the StudioException base along
 * with that code.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AttendeeAccessPendingException : StudioException
    {
        public AttendeeAccessPendingException()
            : base(StudioErrors.AttendeeAccessPending)
        {
        }

        public AttendeeAccessPendingException(string message)
            : base(StudioErrors.AttendeeAccessPending, message)
        {
        }

        public AttendeeAccessPendingException(Exception innerException)
            : base(StudioErrors.AttendeeAccessPending, innerException)
        {
        }

        public AttendeeAccessPendingException(string message, Exception innerException)
            : base(StudioErrors.AttendeeAccessPending, message, innerException)
        {
        }
    }
    
}
