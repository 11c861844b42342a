/*
 * Declares an asynchronous fetch of the list of available Api entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.Discovery
{
    public interface IDiscoveryClient
    {
        Task<List<Api>> GetApisAsync();
    }
}
