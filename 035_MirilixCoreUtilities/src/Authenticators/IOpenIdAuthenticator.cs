using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// The public interface for an OpenIdAuthenticator.  
    /// </summary>
    public interface IOpenIdAuthenticator : IExpiringAuthenticator
    {
        /// <summary>
        /// Gets the user token and email.
        /// </summary>
        /// <param name="hostnameProvider">The hostname provider.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>Result holding the token, email, and optionally the refresh token.</returns>
        Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, OpenIdConnectConfiguration configuration, bool noPrompt);

        /// <summary>
        /// Gets the configuration path.
        /// </summary>
        /// <returns></returns>
        Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider);

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task&lt;Mirilix.Core.Utilities.Authenticators.OpenIdConnectConfiguration&gt;.</returns>
        Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl);
    }
}
