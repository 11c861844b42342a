using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Abstraction for services that can supply a user token.
    /// </summary>
    public interface IAlternateAuthenticator
    {
        /// <summary>
        /// Gets a user token.
        /// </summary>
        /// <param name="hostnameProvider">The hostname provider.</param>
        /// <returns>The user token.</returns>
        Task<string> GetUserToken(IHostnameProvider hostnameProvider);
    }
}
