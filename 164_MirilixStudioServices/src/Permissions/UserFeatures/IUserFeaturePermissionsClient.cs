/*
 * Fetches the list of user feature permissions for a project.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services.Permissions.UserFeatures
{
    public interface IUserFeaturePermissionsClient
    {
        Task<List<FeatureDto>> GetPermissions(string pProjectId);
    }
}
