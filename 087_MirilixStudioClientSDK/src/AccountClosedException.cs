using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The exception that is thrown from the Session Manager when the selected account is closed.
    /// </summary>
    public class AccountClosedException : StudioException
    {
        /// <summary>
        /// Every constructor passes StudioErrors.AccountClosed, so callers can tell this case apart
        /// by error code as well as by type.
        /// </summary>
        public AccountClosedException()
            : base(StudioErrors.AccountClosed)
        {
        }

        public AccountClosedException(string message)
            : base(StudioErrors.AccountClosed, message)
        {
        }

        public AccountClosedException(Exception innerException)
            : base(StudioErrors.AccountClosed, innerException)
        {
        }

        public AccountClosedException(string message, Exception innerException)
            : base(StudioErrors.AccountClosed, message, innerException)
        {
        }
    }
}
