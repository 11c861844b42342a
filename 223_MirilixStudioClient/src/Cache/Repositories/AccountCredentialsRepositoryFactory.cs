/*
 * Builds the parts used to cache AccountCredentialsMetadata per account: an XmlRepository that
 * gets its paths from an AccountCredentialsPathProvider, plus a comparer for AccountKey values.
 * The path provider shares this factory's user code provider.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class AccountCredentialsRepositoryFactory : IRepositoryFactory<AccountKey, AccountCredentialsMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public AccountCredentialsRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public IRepository<AccountKey, AccountCredentialsMetadata> CreateRepository()
        {
            // Each call makes a new path provider, so each repository gets its own default
            // PathFactory.
            return new XmlRepository<AccountKey, AccountCredentialsMetadata>(CreatePathProvider());
        }

        public IPathProvider<AccountKey> CreatePathProvider()
        {
            return new AccountCredentialsPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<AccountKey> CreateEqualityComparer()
        {
            return new AccountKeyEqualityComparer();
        }
    }
}
