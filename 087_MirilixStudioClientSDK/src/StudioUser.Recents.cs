using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Services.Interfaces;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The user's recent sessions and projects, as the recents page lists, creates and forgets
    /// them, through the authenticated connection.
    /// </summary>
    public partial class StudioUser
    {
        /// <summary>
        /// The connection's token: it fires when the user signs out. Offline it is already
        /// cancelled, so work that needs the server stops.
        /// </summary>
        public CancellationToken CancelToken => AuthenticatedConnection?.CancelToken ?? new CancellationToken(true);

        /// <summary>
        /// The sessions the user has joined, as the server lists them.
        /// </summary>
        public Task<IEnumerable<StudioSessionInfo>> GetSessions()
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Sessions cannot be listed offline");
            }

            return AuthenticatedConnection.GetSessionsJoined();
        }

        /// <summary>
        /// Creates the project on the server; the user owns it.
        /// </summary>
        public Task<StudioProjectInfo> CreateProject(ProjectCreateDto dto)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Projects cannot be created offline");
            }

            return AuthenticatedConnection.CreateProject(dto);
        }

        /// <summary>
        /// Removes the project with the given ID from the user's list.
        /// </summary>
        public Task ForgetProject(string id)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Projects cannot be forgotten offline");
            }

            return AuthenticatedConnection.ForgetProject(new StudioProjectId(AuthenticatedConnection.Endpoint, id));
        }

        /// <summary>
        /// Removes the session with the given ID from the user's list.
        /// </summary>
        public Task ForgetSession(string id)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Sessions cannot be forgotten offline");
            }

            return AuthenticatedConnection.ForgetSession(new StudioSessionId(AuthenticatedConnection.Endpoint, id));
        }
    }
}
