using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Mirilix.Acme.RevuClient;
using Mirilix.Acme.RevuClient.Models;
using Mirilix.Core.Utilities.Studio.Acme;
using Mirilix.Core.Utilities.Studio.Acme.Info;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Service that connects with the Acme API
    /// </summary>
    public class AcmeService : IAcmeService
    {
        /// <summary>
        /// The authority used for authorization.
        /// </summary>
        public const string Authority = "https://login.microsoftonline.com/YOUR_TENANT_ID";

        /// <summary>
        /// Client ID provided by ACME
        /// </summary>
        public const string ClientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// The secret provided by ACME.
        /// </summary>
        public const string Secret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// The resource identifier.
        /// </summary>
        public const string ResourceId = "https://resource.example/";

        /// <summary>
        /// The ACME API base address.
        /// </summary>
        public const string ApiBaseAddress = "https://api-dev.example/";

        /// <summary>
        /// Lazy defers building the client until the first OpenId lookup, so constructing the
        /// service makes no network or authority setup.
        /// </summary>
        private readonly Lazy<RevuAuthorizationClient> _revuClient = new Lazy<RevuAuthorizationClient>(
            () => new RevuAuthorizationClient(Authority, ClientId, Secret, ResourceId, null, new Uri(ApiBaseAddress)));

        /// <summary>
        /// Gets the open identifier information task.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns></returns>
        public async Task<OpenIdConnectConfigurationInfo> GetOpenIdInformationAsync(string email)
        {
            // Each call goes to the service; nothing here caches the result per email.
            var serviceResponse = await _revuClient.Value.GetOpenIdInformationAsync(email);
            // The cast throws InvalidCastException if ResponseDictionary is not a
            // Dictionary<string, object>, and each key lookup below throws KeyNotFoundException if
            // the response lacks that key.
            var openId = (Dictionary<string, Object>) serviceResponse.ResponseDictionary;

            // Each value must already be a string (or null); the casts do no conversion.
            return new OpenIdConnectConfigurationInfo()
            {
                AuthorizationEndpoint = (string) openId["authorizationEndpoint"],
                EndSessionEndpoint = (string) openId["endSessionEndpoint"],
                TokenEndpoint = (string) openId["tokenEndpoint"],
                UserInfoEndpoint = (string) openId["userInfoEndpoint"],
            };
        }
    }
}
