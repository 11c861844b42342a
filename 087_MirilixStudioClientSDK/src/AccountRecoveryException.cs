/*
 * Defines an exception whose error code is always StudioErrors.AccountRecover, whichever
 * constructor is used. The four constructors differ only in passing a message, an inner exception,
 * both or neither to StudioException.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AccountRecoveryException : StudioException
    {
        public AccountRecoveryException()
            : base(StudioErrors.AccountRecover)
        {
        }

        public AccountRecoveryException(string message)
            : base(StudioErrors.AccountRecover, message)
        {
        }

        public AccountRecoveryException(Exception innerException)
            : base(StudioErrors.AccountRecover, innerException)
        {
        }

        public AccountRecoveryException(string message, Exception innerException)
            : base(StudioErrors.AccountRecover, message, innerException)
        {
        }
    }
    
}
