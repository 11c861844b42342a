/*
 * Caches five kinds of per-project data, each in its own repository: details, members, privileges,
 * sessions and restricted users. Every method builds a ProjectKey from the hostname provider, the
 * user's e-mail and the public project ID, so all five kinds for one project share one key. Saves
 * read the stored metadata first and write only when it differs. Loads translate the stored
 * metadata back into SDK objects and throw when nothing is stored, except for sessions. Delete
 * clears all five kinds.
 */
namespace Mirilix.Studio.Client.Cache.Services
{
    using Mirilix.Studio.Client.Cache.Exceptions;
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Repositories;
    using IHostnameProvider = Mirilix.Studio.Client.Cache.IHostnameProvider;
    using Mirilix.Studio.Client.SDK.Data;
    using System;
    using System.Collections.Generic;

    public class ProjectInfoCacheService : IProjectInfoCacheService
    {
        /// <summary>
        /// Supplies the hostname part of every ProjectKey this service builds.
        /// </summary>
        private readonly IHostnameProvider hostnameProvider;
        private readonly IRepository<ProjectKey, ProjectMetadata> projectInfoRepository;
        private readonly IRepository<ProjectKey, ProjectMemberMetadata> projectMembersRespository;
        private readonly IRepository<ProjectKey, ProjectPrivilegesMetadata> projectPrivilegesRepository;
        private readonly IRepository<ProjectKey, ProjectRestrictedUsersMetadata> projectRestrictedUsersRepository;
        private readonly IRepository<ProjectKey, ProjectSessionsMetadata> projectSessionsRepository;

        /// <summary>
        /// Takes each repository as given, with no null checks, so a missing one fails only when a
        /// method first uses it.
        /// </summary>
        public ProjectInfoCacheService(
            IHostnameProvider hostnameProvider,
            IRepository<ProjectKey, ProjectMetadata> projectInfoRepository,
            IRepository<ProjectKey, ProjectMemberMetadata> projectMembersRespository,
            IRepository<ProjectKey, ProjectPrivilegesMetadata> projectPrivilegesRepository,
            IRepository<ProjectKey, ProjectRestrictedUsersMetadata> projectRestrictedUsersRepository,
            IRepository<ProjectKey, ProjectSessionsMetadata> projectSessionsRepository)
        {
            this.hostnameProvider = hostnameProvider;
            this.projectInfoRepository = projectInfoRepository;
            this.projectMembersRespository = projectMembersRespository;
            this.projectPrivilegesRepository = projectPrivilegesRepository;
            this.projectRestrictedUsersRepository = projectRestrictedUsersRepository;
            this.projectSessionsRepository = projectSessionsRepository;
        }

        #region Save
        public void SaveProjectInfo(string userEmail, string publicProjectID, Project projectInfo)
        {
            // The key is built the same way as in every other method, so Load and Delete with the
            // same e-mail and project ID address this entry.
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var repositoryProjectInfo = this.projectInfoRepository.Retrieve(key);

            if (repositoryProjectInfo != null)
            {
                // Equality is decided by the stored metadata's Equals against the SDK Project.
                // When it reports a match, the write is skipped and the repository is left
                // untouched.
                if (repositoryProjectInfo.Equals(projectInfo))
                {
                    return;
                }
            }
            else
            {
                // Nothing is cached yet, so this starts from empty metadata, which CopyFrom fills
                // below.
                repositoryProjectInfo = new ProjectMetadata();
            }

            // The copy comes before Update because the repository receives the metadata object,
            // not the SDK value.
            repositoryProjectInfo.CopyFrom(projectInfo);
            this.projectInfoRepository.Update(key, repositoryProjectInfo);
        }

        /// <summary>
        /// projectMembers goes straight to Equals and CopyFrom; this method adds no null or empty
        /// checks of its own.
        /// </summary>
        public void SaveMembers(string userEmail, string publicProjectID, IEnumerable<User> projectMembers)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var repositoryProjectInfo = this.projectMembersRespository.Retrieve(key);

            if (repositoryProjectInfo != null)
            {
                // Members follow the same pattern as project details: retrieve, compare, and skip
                // the write on a match.
                if (repositoryProjectInfo.Equals(projectMembers))
                {
                    return;
                }
            }
            else
            {
                // This is the first save of this project's members.
                repositoryProjectInfo = new ProjectMemberMetadata();
            }

            repositoryProjectInfo.CopyFrom(projectMembers);
            this.projectMembersRespository.Update(key, repositoryProjectInfo);
        }

        public void SaveSessions(string userEmail, string publicProjectID, IEnumerable<Session> projectSessions)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var repositoryProjectInfo = this.projectSessionsRepository.Retrieve(key);

            if (repositoryProjectInfo != null)
            {
                // Sessions use the same order of retrieve, compare, copy and update; a match
                // returns before CopyFrom.
                if (repositoryProjectInfo.Equals(projectSessions))
                {
                    return;
                }
            }
            else
            {
                repositoryProjectInfo = new ProjectSessionsMetadata();
            }

            repositoryProjectInfo.CopyFrom(projectSessions);
            this.projectSessionsRepository.Update(key, repositoryProjectInfo);
        }

        public void SavePrivileges(string userEmail, string publicProjectID, UserPermissions privileges)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var repositoryProjectInfo = this.projectPrivilegesRepository.Retrieve(key);

            if (repositoryProjectInfo != null)
            {
                // Privileges arrive as one UserPermissions object rather than a list, but they are
                // saved the same way.
                if (repositoryProjectInfo.Equals(privileges))
                {
                    return;
                }
            }
            else
            {
                repositoryProjectInfo = new ProjectPrivilegesMetadata();
            }

            repositoryProjectInfo.CopyFrom(privileges);
            this.projectPrivilegesRepository.Update(key, repositoryProjectInfo);
        }

        public void SaveRestrictedUsers(string userEmail, string publicProjectID, IEnumerable<UserAccessSetting> restrictedUsers)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var repositoryRestrictedUsers = this.projectRestrictedUsersRepository.Retrieve(key);

            if (repositoryRestrictedUsers != null)
            {
                // A match with the cached restricted users returns without calling Update.
                if (repositoryRestrictedUsers.Equals(restrictedUsers))
                {
                    return;
                }
            }
            else
            {
                repositoryRestrictedUsers = new ProjectRestrictedUsersMetadata();
            }

            // The result is written under the same key it was read from.
            repositoryRestrictedUsers.CopyFrom(restrictedUsers);
            this.projectRestrictedUsersRepository.Update(key, repositoryRestrictedUsers);
        }
        #endregion

        #region Load

        public Project LoadProjectInfo(string userEmail, string publicProjectID)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var metadata = this.projectInfoRepository.Retrieve(key);

            // When no details are cached, this throws ProjectNotFoundException rather than
            // returning null, so callers must catch it.
            if (metadata == null)
            {
                throw new ProjectNotFoundException();
            }

            // Translate turns the stored metadata back into an SDK Project.
            return metadata.Translate();
        }

        public IEnumerable<User> LoadMembers(string userEmail, string publicProjectID)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var metadata = this.projectMembersRespository.Retrieve(key);

            if (metadata == null)
            {
                // Missing members throw ProjectUsersNotFoundException.
                throw new ProjectUsersNotFoundException();
            }

            return metadata.Translate();
        }

        public IEnumerable<Session> LoadSessions(string userEmail, string publicProjectID)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var metadata = this.projectSessionsRepository.Retrieve(key);

            // Sessions are the only kind that do not throw when missing. An empty List is returned
            // instead, so callers cannot tell "never cached" from "no sessions".
            if (metadata == null)
            {
                return new List<Session>();
            }

            return metadata.Translate();
        }

        public UserPermissions LoadPrivileges(string userEmail, string publicProjectID)
        {
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var metadata = this.projectPrivilegesRepository.Retrieve(key);

            if (metadata == null)
            {
                // Missing privileges throw ProjectPrivilegesNotFoundException.
                throw new ProjectPrivilegesNotFoundException();
            }

            return metadata.Translate();
        }

        public IEnumerable<UserAccessSetting> LoadRestrictedUsers(string userEmail, string publicProjectID)
        {
            // The key is built the same way the matching save built it, so a load after
            // SaveRestrictedUsers with the same e-mail and project ID reads that entry.
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);
            var metadata = this.projectRestrictedUsersRepository.Retrieve(key);

            if (metadata == null)
            {
                // Missing restricted users throw ProjectRestrictedUsersNotFoundException.
                throw new ProjectRestrictedUsersNotFoundException();
            }

            return metadata.Translate();
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes the project's details, members, privileges, sessions and restricted users; a kind
        /// with nothing cached is passed over.
        /// </summary>
        public void DeleteProject(string userEmail, string publicProjectID)
        {
            // One key serves all five repositories, since they are all keyed by the same
            // ProjectKey type.
            var key = new ProjectKey(this.hostnameProvider, userEmail, publicProjectID);

            // The deletes run in this order; if one throws, the repositories after it keep their
            // entries.
            this.projectInfoRepository.Delete(key);
            this.projectMembersRespository.Delete(key);
            this.projectPrivilegesRepository.Delete(key);
            this.projectSessionsRepository.Delete(key);
            this.projectRestrictedUsersRepository.Delete(key);
        }
        #endregion
    }
}
