/*
 * Gives all APIs keyed by string, or one API by id; both take fallbackToDefault, which is true
 * unless passed.
 */
using Mirilix.Core.Utilities.Client.Discovery.Models;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Client.Discovery.Services
{
    public interface IDiscoveryService
    {
        Task<ImmutableDictionary<string, Api>> GetApis(bool fallbackToDefault = true);
        Task<Api> GetApi(string id, bool fallbackToDefault = true);
    }
}
