namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    /// <summary>
    /// Builds the XML repository for the IDs of the projects an account has joined, one file per user code.
    /// </summary>
    public class ProjectSetRepositoryFactory : IRepositoryFactory<AccountKey, ProjectSetMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ProjectSetRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<AccountKey, ProjectSetMetadata> CreateRepository()
        {
            // A fresh repository and path provider are made on every call.
            return new XmlRepository<AccountKey, ProjectSetMetadata>(CreatePathProvider());
        }

        public IPathProvider<AccountKey> CreatePathProvider()
        {
            return new ProjectSetPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<AccountKey> CreateEqualityComparer()
        {
            return new AccountKeyEqualityComparer();
        }
    }
}
