/*
 * Creates a discovery client asynchronously, with fallbackToDefault true unless passed, and
 * exposes the default country code and locale.
 */
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Client.Discovery.Clients;

namespace Mirilix.Core.Utilities.Client.Discovery.Factories
{
    public interface IDiscoveryClientFactory
    {
        Task<IDiscoveryClient> CreateClient(bool fallbackToDefault = true);
        string DefaultCountryCode { get; }
        string DefaultLocale { get; }
    }
}
