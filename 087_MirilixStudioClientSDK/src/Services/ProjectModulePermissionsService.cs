using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.Permissions;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Provides a client to Studio Project Module Permissions services
    /// </summary>
    public class ProjectModulePermissionsService : IProjectModulePermissionsClient
    {
        /// <summary>
        /// The client must arrive already configured with the permissions base address, because the
        /// path below is relative.
        /// </summary>
        protected readonly HttpClient _client;

        public ProjectModulePermissionsService(HttpClient client)
        {
            _client = client ?? throw new System.ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Returns a collection of ProjectModulePermissionDtos from a Studio Project
        /// </summary>
        /// <param name="filingCabinetId">Studio Filing Cabinet ID</param>
        /// <returns></returns>
        public async Task<List<ProjectModulePermissionsDto>> GetPermissions(string filingCabinetId)
        {
            // The path segment is "projects/", but the value put there is the filing cabinet id.
            return await _client.GetAsync<List<ProjectModulePermissionsDto>>($"projects/{filingCabinetId}/user/permissions").ConfigureAwait(false);
        }
    }
}
