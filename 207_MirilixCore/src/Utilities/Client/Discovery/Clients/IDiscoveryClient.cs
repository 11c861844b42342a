/*
 * Fetches the list of APIs asynchronously as an immutable list.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Client.Discovery.Models;

namespace Mirilix.Core.Utilities.Client.Discovery.Clients
{
    public interface IDiscoveryClient
    {
        Task<ImmutableList<Api>> GetApis();
    }
}
