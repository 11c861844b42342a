/*
 * Defines an exception bound to StudioErrors.EmailInUse. Its four constructors pass that code and
 * any message or inner exception they receive to the StudioException base.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class EmailInUseException : StudioException
    {
        public EmailInUseException()
            : base(StudioErrors.EmailInUse)
        {
        }

        public EmailInUseException(string message)
            : base(StudioErrors.EmailInUse, message)
        {
        }

        public EmailInUseException(Exception innerException)
            : base(StudioErrors.EmailInUse, innerException)
        {
        }

        public EmailInUseException(string message, Exception innerException)
            : base(StudioErrors.EmailInUse, message, innerException)
        {
        }
    }
    
}
