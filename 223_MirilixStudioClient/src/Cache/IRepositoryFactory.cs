/*
 * Declares a factory that builds a repository together with a path provider and an equality
 * comparer for the same key type.
 */
using System.Collections.Generic;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client.Cache
{
    public interface IRepositoryFactory<TKey, TMetadata>
    {
        IRepository<TKey, TMetadata> CreateRepository();
        IPathProvider<TKey> CreatePathProvider();
        IEqualityComparer<TKey> CreateEqualityComparer();
    }
}
