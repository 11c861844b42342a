/*
 * Holds a project's restricted users, fetched through the project connection. UpdateAccess sends
 * one user's access change and then refetches the list, so RestrictedUsers follows the server
 * after each update. RestrictedUsers stays null until a Refresh returns a non-null reply.
 */
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    public class ProjectsRestrictedUsers
    {
        private IStudioProjectConnection _connection;
        private StudioProjectId _projectID;

        public ProjectsRestrictedUsers(IStudioProjectConnection pConnection, StudioProjectId pProjectId)
        {
            _connection = pConnection;
            _projectID = pProjectId;
        }

        public List<SessionRestrictedUser> RestrictedUsers
        { get; private set; }
            
        internal async Task Refresh()
        {
            var restrictedUsers = await _connection.GetProjectRestrictedUsers(_projectID);
            // A null reply keeps the previous list instead of clearing it.
            if (restrictedUsers != null)
            {
                RestrictedUsers = restrictedUsers.ToList();
            }
        }

        public async Task UpdateAccess(string email, SessionRestrictedStatus value)
        {
            await _connection.UpdateProjectUserAccess(_projectID, email, value);
            await Refresh();
        }
    }
}
