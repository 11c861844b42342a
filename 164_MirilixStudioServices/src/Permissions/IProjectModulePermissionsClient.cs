/*
 * Fetches the list of project module permissions for a filing cabinet.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services.Permissions
{
    public interface IProjectModulePermissionsClient
    {
        Task<List<ProjectModulePermissionsDto>> GetPermissions(string filingCabinetId);
    }
}
