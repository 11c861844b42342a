/*
 * Fetches the global index, the configuration, the cloud region mappings and a region chosen by
 * locale, each asynchronously.
 */
using Mirilix.Core.Utilities.Client.Discovery.Models;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Client.Discovery.Services
{
    public interface IGlobalDiscoveryService
    {
        Task<GlobalIndex> GetGlobalIndex();
        Task<GlobalConfiguration> GetConfiguration();
        Task<StudioRegion> GetRegion(string locale);
        Task<CloudRegionMappings> GetCloudRegionMappings();
    }
}
