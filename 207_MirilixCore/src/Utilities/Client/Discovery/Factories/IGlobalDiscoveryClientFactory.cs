/*
 * Builds the global index asynchronously and creates configuration and cloud region mapping
 * clients from URLs.
 */
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Client.Discovery.Clients;
using Mirilix.Core.Utilities.Client.Discovery.Models;

namespace Mirilix.Core.Utilities.Client.Discovery.Factories
{
    public interface IGlobalDiscoveryClientFactory
    {
        Task<GlobalIndex> CreateGlobalIndex();
        IGlobalConfigurationClient CreateConfigurationClient(string pStudioConfigUrl);
        /// <summary>
        /// Returns the concrete CloudRegionMappingsClient, not an interface as the configuration
        /// client does.
        /// </summary>
        CloudRegionMappingsClient CreateCloudRegionMappingsClient(string pUrl);

    }
}
