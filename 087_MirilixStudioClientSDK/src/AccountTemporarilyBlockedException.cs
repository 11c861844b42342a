/*
 * Defines two exceptions that each bind one fixed StudioErrors code: AccountTemporarilyBlocked for
 * the first class and ActiveDirectoryUnreachable for the second. Both follow the same pattern of
 * four constructors that forward an optional message and inner exception to StudioException.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class AccountTemporarilyBlockedException : StudioException
    {
        public AccountTemporarilyBlockedException()
            : base(StudioErrors.AccountTemporarilyBlocked)
        {
        }

        public AccountTemporarilyBlockedException(string message)
            : base(StudioErrors.AccountTemporarilyBlocked, message)
        {
        }

        public AccountTemporarilyBlockedException(Exception innerException)
            : base(StudioErrors.AccountTemporarilyBlocked, innerException)
        {
        }

        public AccountTemporarilyBlockedException(string message, Exception innerException)
            : base(StudioErrors.AccountTemporarilyBlocked, message, innerException)
        {
        }
    }

    /// <summary>
    /// Shares this file with the blocked-account exception but carries
    /// StudioErrors.ActiveDirectoryUnreachable, so catch blocks and code checks see a distinct
    /// error.
    /// </summary>
    public class ActiveDirectoryUnreachableException : StudioException
    {
        public ActiveDirectoryUnreachableException()
            : base(StudioErrors.ActiveDirectoryUnreachable)
        {
        }

        public ActiveDirectoryUnreachableException(string message)
            : base(StudioErrors.ActiveDirectoryUnreachable, message)
        {
        }

        public ActiveDirectoryUnreachableException(Exception innerException)
            : base(StudioErrors.ActiveDirectoryUnreachable, innerException)
        {
        }

        public ActiveDirectoryUnreachableException(string message, Exception innerException)
            : base(StudioErrors.ActiveDirectoryUnreachable, message, innerException)
        {
        }
    }
}
