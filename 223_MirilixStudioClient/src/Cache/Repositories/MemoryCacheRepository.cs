/*
 * A write-through cache in front of another repository: each write goes to the backing store first
 * and then to an in-memory dictionary keyed by the supplied comparer, while reads come from the
 * dictionary and fall back to the backing store on a miss.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System.Collections.Generic;

    public class MemoryCacheRepository<TKey, TMetadata> : IRepository<TKey, TMetadata>
        where TMetadata : class, new()
    {
        private readonly IRepository<TKey, TMetadata> backingStore;
        private readonly Dictionary<TKey, TMetadata> mappings; 
        public MemoryCacheRepository( IRepository<TKey, TMetadata> repository, IEqualityComparer<TKey> comparer )
        {
            this.backingStore = repository;
            this.mappings = new Dictionary<TKey, TMetadata>( comparer );
        }

        public MemoryCacheRepository( IRepository<TKey, TMetadata> repository, IEqualityComparer<TKey> comparer, int initialCapacity )
        {
            this.backingStore = repository;
            this.mappings = new Dictionary<TKey, TMetadata>( initialCapacity, comparer );
        }

        public void Create( TKey key, TMetadata metadata )
        {
            // The backing store is written before the dictionary, so if it throws, the cache is
            // unchanged. Add throws when the key is already cached.
            this.backingStore.Create( key, metadata );
            this.mappings.Add( key, metadata );
        }

        public TMetadata Retrieve( TKey key )
        {
            if( this.mappings.ContainsKey( key ) )
            {
                return this.mappings[key];
            }

            // A null result is not cached, so a key missing from the store is looked up again on
            // every call.
            TMetadata backingStoredValue = this.backingStore.Retrieve( key );

            if( backingStoredValue != null )
            {
                this.mappings[key] = backingStoredValue;
                return this.mappings[key];
            }

            return null;
        }

        public void Update( TKey key, TMetadata metadata )
        {
            this.backingStore.Update( key, metadata );
            // The indexer adds or overwrites, so Update also works for keys not cached yet.
            this.mappings[key] = metadata;
        }

        public void Delete( TKey key )
        {
            this.backingStore.Delete( key );
            this.mappings.Remove( key );
        }
    }
}
