using System.Linq;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client.Authentication
{
    /// <summary>
    /// Supplies the identity and credentials of the logged-in user. Password is null after a
    /// successful login and for NTLM and token logins, so code must not depend on it being present.
    /// Check HasRememberedPassword instead.
    /// </summary>
    public interface ICredentialsProvider
    {
        /// <summary>
        ///     The name of the user that is logged in 
        /// </summary>
        string UserName { get; }

        /// <summary>
        ///     The email for the currently logged in user.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        ///     Password for a logged in user.  SECURITY NOTES: This will be null if the user successfully logged in with these credentials.  This will also be null in NTLM, and Token cred cases.
        /// </summary>
        string Password { get; }

        /// <summary>
        ///     For the remote diagnostics service we will have passwords supplied by users from udp json info.
        /// </summary>
        string TempPassword { get; }

        /// <summary>
        ///     A property to indicate if a password is remembered by some means.
        /// </summary>
        bool HasRememberedPassword { get; }

        /// <summary>
        ///     The gateway auth mode requested
        /// </summary>
        StudioCredentialType RequestedAuthMode { get; set; }
    }
}
