/*
 * Builds an XmlRepository for AccountSessionNodesMetadata, whose paths come from an
 * AccountSessionNodesPathProvider, plus the AccountKey comparer. The user code provider given here
 * is passed on unchanged to every path provider the factory creates.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class AccountSessionNodesRepositoryFactory : IRepositoryFactory<AccountKey, AccountSessionNodesMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public AccountSessionNodesRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<AccountKey, AccountSessionNodesMetadata> CreateRepository()
        {
            return new XmlRepository<AccountKey, AccountSessionNodesMetadata>(CreatePathProvider());
        }

        /// <summary>
        /// No PathFactory is set on the provider, so its paths come from the lazily created
        /// default.
        /// </summary>
        public IPathProvider<AccountKey> CreatePathProvider()
        {
            return new AccountSessionNodesPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<AccountKey> CreateEqualityComparer()
        {
            return new AccountKeyEqualityComparer();
        }
    }
}
