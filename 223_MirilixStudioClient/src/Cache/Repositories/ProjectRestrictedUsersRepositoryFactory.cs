/*
 * Builds an XmlRepository for ProjectRestrictedUsersMetadata keyed by ProjectKey. Its paths come
 * from a ProjectRestrictedUsersPathProvider that shares this factory's user code provider, and its
 * keys are compared by ProjectKeyEqualityComparer.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class ProjectRestrictedUsersRepositoryFactory : IRepositoryFactory<ProjectKey, ProjectRestrictedUsersMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ProjectRestrictedUsersRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectKey, ProjectRestrictedUsersMetadata> CreateRepository()
        {
            return new XmlRepository<ProjectKey, ProjectRestrictedUsersMetadata>(CreatePathProvider());
        }

        public IPathProvider<ProjectKey> CreatePathProvider()
        {
            // No PathFactory is passed in, so the provider falls back to its default; only
            // PendingChangesRepositoryFactory offers an override.
            return new ProjectRestrictedUsersPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<ProjectKey> CreateEqualityComparer()
        {
            return new ProjectKeyEqualityComparer();
        }
    }
}
