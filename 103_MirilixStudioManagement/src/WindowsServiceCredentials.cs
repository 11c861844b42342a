/*
 * Holds the account a service should run under: either a user name with a password, or the
 * built-in LocalSystem account marked by IsLocalSystem. The public constructor requires a
 * non-empty name and password. LocalSystem comes only from GetLocalSystem, whose private
 * constructor stores an empty password.
 */
using System;

namespace Mirilix.Studio.Management
{
    public class WindowsServiceCredentials
    {
        private readonly string userName;
        private readonly string password;
        private readonly bool isLocalSystem;

        public WindowsServiceCredentials(string userName, string password)
        {
            // Empty strings are rejected as well as null, and both throw ArgumentNullException.
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException(nameof(userName));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            this.userName = userName;
            this.password = password;
            isLocalSystem = false;
        }

        private WindowsServiceCredentials(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException(nameof(userName));
            }

            this.userName = userName;
            this.password = string.Empty;
            // Callers test this flag, not the name, to decide whether to skip the logon-right
            // check.
            isLocalSystem = true;
        }

        public string UserName => userName;
        public string Password => password;
        public bool IsLocalSystem => isLocalSystem;

        public static WindowsServiceCredentials GetLocalSystem()
        {
            return new WindowsServiceCredentials(@"LocalSystem");
        }
    }
}
