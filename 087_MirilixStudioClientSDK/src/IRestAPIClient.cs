using Mirilix.Studio.API.Model;
using System.Threading.Tasks;

namespace Mirilix.Studio.API.Client
{
    /// <summary>
    /// The calls on the Studio server's REST API that the SDK's transfer states make.
    /// </summary>
    public interface IRestAPIClient
    {
        /// <summary>
        /// Posts a chat entry to the session's history.
        /// </summary>
        Task CreateSessionChat(string sessionId, ChatCreateDto chat);
    }
}
