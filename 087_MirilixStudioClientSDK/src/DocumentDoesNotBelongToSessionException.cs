/*
 * Defines an exception bound to StudioErrors.DocumentDoesNotBelongToSession. Each of its four
 * constructors hands that code, together with whatever message or inner exception it received, to
 * the StudioException base without further logic.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class DocumentDoesNotBelongToSessionException : StudioException
    {
        public DocumentDoesNotBelongToSessionException()
            : base(StudioErrors.DocumentDoesNotBelongToSession)
        {
        }

        public DocumentDoesNotBelongToSessionException(string message)
            : base(StudioErrors.DocumentDoesNotBelongToSession, message)
        {
        }

        public DocumentDoesNotBelongToSessionException(Exception innerException)
            : base(StudioErrors.DocumentDoesNotBelongToSession, innerException)
        {
        }

        public DocumentDoesNotBelongToSessionException(string message, Exception innerException)
            : base(StudioErrors.DocumentDoesNotBelongToSession, message, innerException)
        {
        }
    }
    
}
