/*
 * Builds an XmlRepository for PendingChangesMetadata keyed by ProjectKey. Unlike the other
 * factories, it can take a PathFactory and pushes it into each PendingChangesPathProvider it
 * creates, so every repository resolves paths through that one instance.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class PendingChangesRepositoryFactory : IRepositoryFactory<ProjectKey, PendingChangesMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;
        /// <summary>
        /// Optional; if it is null, each path provider stays on its own default factory.
        /// </summary>
        private readonly PathFactory m_oPathFactory;

        public PendingChangesRepositoryFactory(IUserCodeProvider pUserCodeProvider, PathFactory pPathFactory = null)
        {
            m_oUserCodeProvider = pUserCodeProvider;
            m_oPathFactory = pPathFactory;
        }

        public IRepository<ProjectKey, PendingChangesMetadata> CreateRepository()
        {
            return new XmlRepository<ProjectKey, PendingChangesMetadata>(CreatePathProvider());
        }

        public IPathProvider<ProjectKey> CreatePathProvider()
        {
            var oPathProvider = new PendingChangesPathProvider(m_oUserCodeProvider);

            // The set happens on a fresh provider before anything reads its PathFactory, so the
            // set-once check cannot throw here.
            if (m_oPathFactory != null)
            {
                oPathProvider.PathFactory = m_oPathFactory;
            }

            return oPathProvider;
        }

        public IEqualityComparer<ProjectKey> CreateEqualityComparer()
        {
            return new ProjectKeyEqualityComparer();
        }
    }
}
