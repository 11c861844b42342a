using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.API.Client
{
    /// <summary>
    /// A client of the Studio server's REST API at one address: the server's settings and the
    /// session history.
    /// </summary>
    public class RestAPIClient : RestAPIClientBase, IRestAPIClient
    {
        public RestAPIClient(string host, string authHost, string userAgent, string twoLetterISOLanguageName)
            : base(host, authHost, userAgent, twoLetterISOLanguageName)
        {
        }

        /// <summary>
        /// The server's settings by name (limits, feature switches, its type and version).
        /// </summary>
        public Task<IEnumerable<ConfigurationDto>> GetConfiguration()
        {
            return this.GetAsync<IEnumerable<ConfigurationDto>>("configuration");
        }

        public Task CreateSessionChat(string sessionId, ChatCreateDto chat)
        {
            return this.PostAsync($"sessions/{sessionId}/history", chat);
        }
    }
}
