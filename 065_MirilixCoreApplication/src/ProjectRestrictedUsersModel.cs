/*
 * Exposes a project's restricted-user list and access changes by forwarding each call to the
 * wrapped ProjectsRestrictedUsers, awaiting its tasks and returning its results unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Projects;


namespace Mirilix.Core.Application
{
    public class ProjectRestrictedUsersModel : IRestrictedUsers
    {
        public ProjectRestrictedUsersModel(ProjectsRestrictedUsers pProject)
        {
            ProjectUsers = pProject;
        }

        public ProjectsRestrictedUsers ProjectUsers { get; private set; }

        /// <summary>
        /// Returns the bool produced by the wrapped batch update.
        /// </summary>
        public async Task<bool> UpdateAccess(List<SessionRestrictedUser> pUsers)
        {
            return await ProjectUsers.UpdateAccess(pUsers);
        }

        /// <summary>
        /// pRefresh is passed through unchanged to the wrapped update.
        /// </summary>
        public async Task UpdateAccess(string email, SessionRestrictedStatus value, bool pRefresh)
        {
            await ProjectUsers.UpdateAccess(email, value, pRefresh);
        }

        public List<SessionRestrictedUser> RestrictedUsers
        {
            get { return ProjectUsers.RestrictedUsers; }
        }
    }
}
