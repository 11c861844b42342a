using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Abstraction for all services in this library that authenticate with tickets
    /// The goal of this interface is to standardize authentication for all Mirilix products.
    /// </summary>
    public interface IExpiringAuthenticator : IAlternateAuthenticator
    {
        /// <summary>
        /// Gets a user token and email.
        /// </summary>
        /// <returns>User token and email from the server.</returns>
        Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt);

        /// <summary>
        /// Logouts the specified clear cookies.
        /// </summary>
        /// <param name="clearCookies">if set to <c>true</c> [clear cookies].</param>
        Task Logout(bool clearCookies);

        /// <summary>
        /// Shows a prompt that the switched email did not match the expected email.
        /// </summary>
        /// <param name="expected">The expected email.</param>
        /// <param name="actual">The actual email that logged in.</param>
        /// <returns>If we should keep using the user that logged in, false otherwise.</returns>
        bool ShowSwitchedEmailError(string expected, string actual);
    }
}
