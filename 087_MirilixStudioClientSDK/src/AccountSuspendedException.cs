/*
 * Defines an exception bound to StudioErrors.AccountSuspended. Each of its four constructors
 * passes that code, plus any message and inner exception it was given, straight to the
 * StudioException base.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AccountSuspendedException : StudioException
    {
        public AccountSuspendedException()
            : base(StudioErrors.AccountSuspended)
        {
        }

        public AccountSuspendedException(string message)
            : base(StudioErrors.AccountSuspended, message)
        {
        }

        public AccountSuspendedException(Exception innerException)
            : base(StudioErrors.AccountSuspended, innerException)
        {
        }

        public AccountSuspendedException(string message, Exception innerException)
            : base(StudioErrors.AccountSuspended, message, innerException)
        {
        }
    }
    
}
