/*
 * Builds an XmlRepository for ProjectSessionsMetadata keyed by ProjectKey. Its paths come from a
 * ProjectSessionPathProvider on this factory's user code provider, and its keys are compared by
 * ProjectKeyEqualityComparer.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class ProjectSessionRepositoryFactory : IRepositoryFactory<ProjectKey, ProjectSessionsMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ProjectSessionRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectKey, ProjectSessionsMetadata> CreateRepository()
        {
            return new XmlRepository<ProjectKey, ProjectSessionsMetadata>(CreatePathProvider());
        }

        public IPathProvider<ProjectKey> CreatePathProvider()
        {
            // A fresh provider is made per call, so repositories never share a PathFactory
            // instance.
            return new ProjectSessionPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<ProjectKey> CreateEqualityComparer()
        {
            return new ProjectKeyEqualityComparer();
        }
    }
}
