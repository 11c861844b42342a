/*
 * Builds the parts used to cache AccountInfoMetadata per account. Unlike the XML-backed factories,
 * its repository is a JsonDotNetRepository, which gets its paths from an AccountInfoPathProvider
 * that shares this factory's user code provider.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.SDK;
    using Mirilix.Studio.Client.Cache.Utilities;
    using System.Collections.Generic;

    public class AccountInfoRepositoryFactory : IRepositoryFactory<AccountKey, AccountInfoMetadata>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        public AccountInfoRepositoryFactory(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public Mirilix.Studio.Client.Cache.IRepository<AccountKey, AccountInfoMetadata> CreateRepository()
        {
            return new JsonDotNetRepository<AccountKey, AccountInfoMetadata>(CreatePathProvider());
        }

        public IPathProvider<AccountKey> CreatePathProvider()
        {
            return new AccountInfoPathProvider(m_oUserCodeProvider);
        }

        public IEqualityComparer<AccountKey> CreateEqualityComparer()
        {
            // Keys are matched by AccountKeyEqualityComparer, the same comparer that the other
            // AccountKey factories return.
            return new AccountKeyEqualityComparer();
        }
    }
}
