/*
 * Builds an XmlRepository for ProjectMetadata keyed by ProjectKey. Its paths come from a new
 * ProjectPathProvider built on this factory's user code provider, and its keys are compared by
 * ProjectKeyEqualityComparer.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class ProjectRepositoryFactory : IRepositoryFactory<ProjectKey, ProjectMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ProjectRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectKey, ProjectMetadata> CreateRepository()
        {
            // Each repository gets its own provider, and so its own lazily created default
            // PathFactory.
            return new XmlRepository<ProjectKey, ProjectMetadata>(CreatePathProvider());
        }

        public IPathProvider<ProjectKey> CreatePathProvider()
        {
            return new ProjectPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<ProjectKey> CreateEqualityComparer()
        {
            return new ProjectKeyEqualityComparer();
        }
    }
}
