/*
 * Loads an OpenID Connect configuration asynchronously from the given address.
 */
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    public interface IConfigurationProvider
    {
        Task<OpenIdConnectConfiguration> GetConfiguration(string configAddress);
    }
}
