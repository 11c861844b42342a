/*
 * Context a services client draws on: user id, user agent, host name source, logger, an async
 * authentication token and a lost-connection callback.
 */
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Services
{
    public interface IServicesUser
    {
        string UserId { get; }

        string UserAgent { get; }

        IHostnameProvider HostnameProvider { get; }

        IStudioLogger Logger { get; }

        Task<string> GetAuthenticationToken();

        void OnLostConnection();
    }
}
