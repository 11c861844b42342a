using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A directory that elements may be added and removed from. Elements stored in this directory shall be asynchronous, organized repositories.
    /// </summary>
    public interface IAsyncRepositoryOfAsyncRepositories<in TCollectionKey, TElementKey, TMetadata> : IAsyncRepository<TCollectionKey, IAsyncEnumerableRepository<TElementKey, TMetadata>>
    {
        /// <summary>
        /// Add an element repository in the directory under the given key
        /// </summary>
        Task Add(TCollectionKey collectionKey, TElementKey elementKey, TMetadata metadata);

        /// <summary>
        /// Remove an element repository in the directory under the given key
        /// </summary>
        Task Remove(TCollectionKey collectionKey, TElementKey elementKey);

        /// <summary>
        /// Retrieve the element repository based on the collectionKey and elementKey
        /// </summary>
        Task<TMetadata> Retrieve(TCollectionKey collectionKey, TElementKey elementKey);

        /// <summary>
        /// Update an element repository within the directory
        /// </summary>
        Task Update(TCollectionKey key, IEnumerable<TMetadata> metadata);

        /// <summary>
        /// Move the repository within the directory from the old key to the new key provided
        /// </summary>
        Task MoveCollection(TCollectionKey oldKey, TCollectionKey newKey);
    }
    /// <summary>
    /// Async key-value store. Create differs from the synchronous CreateOrReplace in naming only;
    /// replace semantics are left to the implementer.
    /// </summary>
    public interface IAsyncRepository<in TKey, TMetadata>
    {
        /// <summary>
        /// Create an entry within the repo with the element provided
        /// </summary>
        Task Create(TKey key, TMetadata metadata);

        /// <summary>
        /// Retrieve the element stored in the location provided
        /// </summary>
        Task<TMetadata> Retrieve(TKey key);

        /// <summary>
        /// Update an entry in the repository
        /// </summary>
        Task Update(TKey key, TMetadata metadata);

        /// <summary>
        /// Delete the entry in the given key
        /// </summary>
        Task Delete(TKey key);
    }
}
