/*
 * Contract for asynchronously fetching a list of FeatureDto entries, each holding only a name,
 * with no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet;

namespace Mirilix.Core.Utilities.Studio.User
{
    public interface IUserFeaturePermissionsClient
    {
        Task<List<FeatureDto>> GetPermissions();
    }
}
