/*
 * Stands in for the feature permissions client by returning an empty feature list for every
 * project, with no network call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Common;
using Mirilix.Studio.Services.Permissions;
using Mirilix.Studio.Services.Permissions.UserFeatures;

namespace Mirilix.Studio.Client.SDK.Services
{
    public class UserFeaturePermissionsServiceMock : IUserFeaturePermissionsClient
    {
        #region Interface Implementations

        /// <inheritdoc />
        public async Task<List<FeatureDto>> GetPermissions(string pProjectId) {
            DebugCheck.NotNull(pProjectId);

            // Task.FromResult gives an already completed task, so this await finishes
            // synchronously and a new empty list is returned on each call.
            var permissions = await Task.FromResult(new List<FeatureDto>());
            return permissions;
        }


        #endregion
    }
}
