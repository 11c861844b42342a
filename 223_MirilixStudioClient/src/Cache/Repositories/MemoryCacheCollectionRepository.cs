/*
 * Wraps another collection repository and keeps an in-memory list for each key. Each change is
 * written to the inner store first and then mirrored in memory. Retrieve answers from memory when
 * the key is cached; otherwise it loads from the inner store and caches the result. The dictionary
 * uses the supplied key comparer and takes no locks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.Cache.Repositories
{
    public class MemoryCacheCollectionRepository<TKey, TMetadata> : ICollectionRepository<TKey, TMetadata>
                                                                    where TMetadata : new()
    {
        private readonly ICollectionRepository<TKey, TMetadata> _repository;
        private readonly Dictionary<TKey, List<TMetadata>> _data;

        public MemoryCacheCollectionRepository(ICollectionRepository<TKey, TMetadata> repository, IEqualityComparer<TKey> comparer)
        {
            _repository = repository;
            _data = new Dictionary<TKey, List<TMetadata>>(comparer);
        }

        public void Create(TKey key, IEnumerable<TMetadata> metadata)
        {
            _repository.Create(key, metadata);
            // Dictionary.Add throws if the key is already cached, and by then the inner Create has
            // already run.
            _data.Add(key, metadata.ToList());
        }

        IEnumerable<TMetadata> IRepository<TKey, IEnumerable<TMetadata>>.Retrieve(TKey key)
        {
            // Returns the cached list itself, so later Add and Remove calls show up in sequences
            // that callers already hold.
            if (_data.ContainsKey(key))
                return _data[key];

            var retrievableData = _repository.Retrieve(key);

            if (retrievableData != null)
            {
                // Materializing once means a lazy inner sequence is read only on the first miss
                // for that key.
                _data[key] = retrievableData.ToList();

                return _data[key];
            }
            else
                return null;
        }

        public void Update(TKey key, IEnumerable<TMetadata> metadata)
        {
            _repository.Update(key, metadata);
            // metadata is enumerated twice, once by the inner store and once here, so it should be
            // a repeatable sequence.
            _data[key] = metadata.ToList();
        }

        public void Delete(TKey key)
        {
            _repository.Delete(key);
            _data.Remove(key);
        }

        public void Add(TKey key, TMetadata metadata)
        {
            _repository.Add(key, metadata);
            // Keys never created or retrieved through this cache are loaded from the inner
            // store on the next Retrieve.
            List<TMetadata> cached;
            if (_data.TryGetValue(key, out cached))
                cached.Add(metadata);
        }

        public void Remove(TKey key, TMetadata metadata)
        {
            _repository.Remove(key, metadata);
            List<TMetadata> cached;
            // List.Remove drops only the first item equal to metadata under TMetadata's Equals.
            if (_data.TryGetValue(key, out cached))
                cached.Remove(metadata);
        }

        public void RemoveWhere(TKey key, Func<IEnumerable<TMetadata>, TMetadata> metadata)
        {
            // The copy keeps Remove, which changes the cached list, from altering the sequence the
            // function reads.
            var defensiveCopy = ((IRepository<TKey, IEnumerable<TMetadata>>)this).Retrieve(key).ToList();
            var toBeRemoved = metadata(defensiveCopy);

            Remove(key, toBeRemoved);
        }

        public void RemoveWhere(TKey key, Func<IEnumerable<TMetadata>, IEnumerable<TMetadata>> metadata)
        {
            var defensiveCopy = ((IRepository<TKey, IEnumerable<TMetadata>>)this).Retrieve(key).ToList();
            var toBeRemoved = metadata(defensiveCopy);

            // Iterating toBeRemoved is safe only because it was built from the copy, not from the
            // cached list being modified.
            foreach (var item in toBeRemoved)
                Remove(key, item);
        }
    }
}
