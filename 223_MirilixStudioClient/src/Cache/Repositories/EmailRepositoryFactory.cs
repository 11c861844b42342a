/*
 * Builds an XmlRepository for EmailMetadata, with paths from a new EmailKeyPathProvider and keys
 * compared by EmailKeyEqualityComparer. It takes no constructor arguments because the path depends
 * only on the key.
 */
namespace Mirilix.Studio.Client.Cache.Repositories 
{
    using Mirilix.Studio.Client.Cache.Metadata;
    using System.Collections.Generic;

    public class EmailRepositoryFactory : IRepositoryFactory<EmailKey, EmailMetadata>
    {
        private const int InitialCapacity = 50000;

        public IRepository<EmailKey, EmailMetadata> CreateRepository()
        {
            return new XmlRepository<EmailKey, EmailMetadata>(CreatePathProvider());
        }

        public IPathProvider<EmailKey> CreatePathProvider()
        {
            return new EmailKeyPathProvider();
        }

        public IEqualityComparer<EmailKey> CreateEqualityComparer()
        {
            return new EmailKeyEqualityComparer();
        }
    }
}
