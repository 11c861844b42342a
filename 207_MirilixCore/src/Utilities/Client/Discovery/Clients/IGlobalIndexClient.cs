/*
 * Fetches the global index asynchronously as a GlobalIndex.
 */
using Mirilix.Core.Utilities.Client.Discovery.Models;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Client.Discovery.Clients
{
    public interface IGlobalIndexClient
    {
        Task<GlobalIndex> Get();
    }
}
