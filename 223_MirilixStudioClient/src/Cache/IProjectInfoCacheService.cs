/*
 * Declares a cache of project data keyed by a user email and public project ID pair, so one user's
 * cached view of a project stays apart from another user's. Project details, permissions, members,
 * sessions and restricted users each have a matching save and load method.
 */
using Mirilix.Studio.Client.SDK.Data;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache
{
    public interface IProjectInfoCacheService
    {
        void SaveProjectInfo(string userEmail, string publicProjectID, Project projectInfo);
        void SavePrivileges(string userEmail, string publicProjectID, UserPermissions privileges);
        void SaveMembers(string userEmail, string publicProjectID, IEnumerable<User> projectMembers);
        void SaveSessions(string userEmail, string publicProjectID, IEnumerable<Session> projectSessions);
        void SaveRestrictedUsers(string userEmail, string publicProjectID, IEnumerable<UserAccessSetting> restrictedUsers);

        /// <summary>
        /// Each load takes the same email and project ID pair as its save, and DeleteProject clears
        /// the whole pair.
        /// </summary>
        Project LoadProjectInfo(string userEmail, string publicProjectID);
        UserPermissions LoadPrivileges(string userEmail, string publicProjectID);
        IEnumerable<User> LoadMembers(string userEmail, string publicProjectID);
        IEnumerable<Session> LoadSessions(string userEmail, string publicProjectID);
        IEnumerable<UserAccessSetting> LoadRestrictedUsers(string userEmail, string publicProjectID);

        /// <summary>
        /// Removes everything cached for the user email and project ID pair.
        /// </summary>
        void DeleteProject(string userEmail, string publicProjectID);
    }
}
