/*
 * Defines an exception whose error code is always StudioErrors.EmailTemplateDoesNotExist. Its four
 * constructors differ only in whether a message, an inner exception, both or neither reach the
 * StudioException base.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class EmailTemplateDoesNotExistException : StudioException
    {
        public EmailTemplateDoesNotExistException()
            : base(StudioErrors.EmailTemplateDoesNotExist)
        {
        }

        public EmailTemplateDoesNotExistException(string message)
            : base(StudioErrors.EmailTemplateDoesNotExist, message)
        {
        }

        public EmailTemplateDoesNotExistException(Exception innerException)
            : base(StudioErrors.EmailTemplateDoesNotExist, innerException)
        {
        }

        public EmailTemplateDoesNotExistException(string message, Exception innerException)
            : base(StudioErrors.EmailTemplateDoesNotExist, message, innerException)
        {
        }
    }
    
}
