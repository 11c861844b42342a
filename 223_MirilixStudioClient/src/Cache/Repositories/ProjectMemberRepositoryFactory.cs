namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    /// <summary>
    /// Builds the XML repository for the members of each project.
    /// </summary>
    public class ProjectMemberRepositoryFactory : IRepositoryFactory<ProjectKey, ProjectMemberMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ProjectMemberRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectKey, ProjectMemberMetadata> CreateRepository()
        {
            // A fresh repository and path provider are made on every call.
            return new XmlRepository<ProjectKey, ProjectMemberMetadata>(CreatePathProvider());
        }

        public IPathProvider<ProjectKey> CreatePathProvider()
        {
            return new ProjectMemberPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<ProjectKey> CreateEqualityComparer()
        {
            return new ProjectKeyEqualityComparer();
        }
    }
}
