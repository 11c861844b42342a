/*
 * Builds an XmlRepository for ConfigurationMetadata keyed by AccountKey. Its paths come from a
 * ConfigurationPathProvider built on this factory's user code provider, and its keys are compared
 * by AccountKeyEqualityComparer.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class ConfigurationRepositoryFactory : IRepositoryFactory<AccountKey, ConfigurationMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public ConfigurationRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<AccountKey, ConfigurationMetadata> CreateRepository()
        {
            // CreatePathProvider runs on every call, so each repository has its own provider and
            // its own default PathFactory.
            return new XmlRepository<AccountKey, ConfigurationMetadata>(CreatePathProvider());
        }

        public IPathProvider<AccountKey> CreatePathProvider()
        {
            return new ConfigurationPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<AccountKey> CreateEqualityComparer()
        {
            return new AccountKeyEqualityComparer();
        }
    }
}
