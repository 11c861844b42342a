using System;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Supplies the sign-in details and the sign-in mode that was requested.
    /// </summary>
    public interface ICredentialsProvider
    {
        String UserName { get; }
        String Email { get; set; }
        String Password { get; }
        String TempPassword { get;}
        /// <summary>
        /// Tells whether a stored password is there to use.
        /// </summary>
        Boolean HasRememberedPassword { get; }
        StudioCredentialType RequestedAuthMode { get; set; }
        void UpdateCredentials(String pEmail, String pPassword);
        /// <summary>
        /// Stores the sign-in details under the requested mode; a null password keeps the stored one,
        /// and a password not remembered is kept for this session only.
        /// </summary>
        void UpdateCredentials(String pUserName, String pPassword, Boolean pRememberPassword, RequestedAuthenticationMode pMode);
        /// <summary>
        /// Forgets the password only; the e-mail stays for the next sign-in.
        /// </summary>
        void ClearPassword();
        void Clear();
    }
}
