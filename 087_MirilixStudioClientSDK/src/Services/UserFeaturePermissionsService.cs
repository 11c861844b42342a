using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.Permissions;
using Mirilix.Studio.Services.Permissions.UserFeatures;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Fetches the signed-in user's feature permissions for a project over the supplied HttpClient,
    /// whose base address must already point at the services API.
    /// </summary>
    public class UserFeaturePermissionsService : IUserFeaturePermissionsClient 
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="UserFeaturePermissionsService"/> class.
        /// </summary>
        /// <param name="client">The http client to use</param>
        /// <exception cref="ArgumentNullException"></exception>
        public UserFeaturePermissionsService(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        public async Task<List<FeatureDto>> GetPermissions(string pProjectId)
        {
            // The project id is concatenated into the relative path unencoded, so an id containing
            // '/' or '?' changes the request path. A null id yields "projects//user/features".
            return await _client.GetAsync<List<FeatureDto>>(
                    "projects/" + pProjectId + "/user/features")
                .ConfigureAwait(false);
        }
        
        #endregion
        
        /// <summary>
        ///     Used for connecting to the services API.
        /// </summary>
        protected readonly HttpClient _client;
    }
}
