/*
 * Builds an XmlRepository for ProjectPrivilegesMetadata keyed by ProjectKey, with paths from a
 * ProjectPrivilegesPathProvider built on this factory's user code provider.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class ProjectPrivilegesRepositoryFactory : IRepositoryFactory<ProjectKey, ProjectPrivilegesMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ProjectPrivilegesRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectKey, ProjectPrivilegesMetadata> CreateRepository()
        {
            return new XmlRepository<ProjectKey, ProjectPrivilegesMetadata>(CreatePathProvider());
        }

        public IPathProvider<ProjectKey> CreatePathProvider()
        {
            // Creates a new provider on each call and leaves it on its default PathFactory.
            return new ProjectPrivilegesPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<ProjectKey> CreateEqualityComparer()
        {
            // Project keys are compared by ProjectKeyEqualityComparer, the comparer that every
            // ProjectKey factory here returns.
            return new ProjectKeyEqualityComparer();
        }
    }
}
