using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// An interface for obtaining OIDC Configs
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Gets the configuration.  Stores the configuration if we don't already have it.
        /// </summary>
        /// <param name="configAddress">The configuration address.</param>
        /// <returns>The OpenIdConnectConfiguration.</returns>
        Task<OpenIdConnectConfiguration> GetConfiguration(string configAddress);
    }
}
