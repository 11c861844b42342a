/*
 * Defines an exception whose error code is fixed to StudioErrors.AccountExists. Its four
 * constructors only forward an optional message and an optional inner exception to the
 * StudioException base.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AccountExistsException : StudioException
    {
        public AccountExistsException()
            : base(StudioErrors.AccountExists)
        {
        }

        public AccountExistsException(string message)
            : base(StudioErrors.AccountExists, message)
        {
        }

        public AccountExistsException(Exception innerException)
            : base(StudioErrors.AccountExists, innerException)
        {
        }

        public AccountExistsException(string message, Exception innerException)
            : base(StudioErrors.AccountExists, message, innerException)
        {
        }
    }
    
}
