/*
 * Defines an exception whose error code is fixed to StudioErrors.EmailDoesNotExist. The four
 * constructors only forward an optional message and inner exception to StudioException.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class EmailDoesNotExistException : StudioException
    {
        public EmailDoesNotExistException()
            : base(StudioErrors.EmailDoesNotExist)
        {
        }

        public EmailDoesNotExistException(string message)
            : base(StudioErrors.EmailDoesNotExist, message)
        {
        }

        public EmailDoesNotExistException(Exception innerException)
            : base(StudioErrors.EmailDoesNotExist, innerException)
        {
        }

        public EmailDoesNotExistException(string message, Exception innerException)
            : base(StudioErrors.EmailDoesNotExist, message, innerException)
        {
        }
    }
    
}
