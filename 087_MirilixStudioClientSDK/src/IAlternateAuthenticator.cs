using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Returns authentication tokens for surfaces that require authentication and the expected
    /// user email address for that token.
    /// </summary>
    public interface IAlternateAuthenticator
    {
        /// <summary>
        /// Get the current user token.
        /// </summary>
        /// <returns>For Windows, the user token. For Mac/Console, the user email address.</returns>
        Task<string> GetUserToken(IHostnameProvider hostnameProvider);
    }

    /// <summary>
    /// Expiring user token for Mac/Console 
    /// </summary>
    public interface IExpiringAuthenticator : IAlternateAuthenticator
    {
        /// <summary>
        /// Gets the user token and email.
        /// </summary>
        Task<GetUserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider);

        /// <summary>
        /// Clears cached authentication data
        /// </summary>
        void Logout();
    }
}
