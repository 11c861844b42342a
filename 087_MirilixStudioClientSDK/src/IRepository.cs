namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Entry for any element in a directory or index.
    /// </summary>
    /// <typeparam name="TKey">The type to use as an ID</typeparam>
    /// <typeparam name="TMetadata">The metadata type to store</typeparam>
    public interface IRepository<in TKey, TMetadata> : IRepository
    {
        /// <summary>
        /// Create or Replace a metadata entry with the key and metadata provided
        /// </summary>
        void CreateOrReplace(TKey key, TMetadata metadata);

        /// <summary>
        /// Retrieve a metadata entry based on the given key
        /// </summary>
        TMetadata Retrieve(TKey key);

        /// <summary>
        /// Update the metadata located at the given key
        /// </summary>
        void Update(TKey key, TMetadata metadata);

        /// <summary>
        /// Delete the given key
        /// </summary>
        void Delete(TKey key);
    }
}
