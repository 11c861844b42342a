using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    /// <summary>
    /// Keeps collections of values on disk: one folder per collection key (the path the
    /// collection provider gives) holding one JSON file per value, named by the element
    /// provider from the value's key. The files of a collection are the ones ending in
    /// "." + the given name.
    /// </summary>
    public class AsyncFileRepositoryRepository<TCollectionKey, TElementKey, TMetadata> : IAsyncRepositoryOfAsyncRepositories<TCollectionKey, TElementKey, TMetadata>
    {
        private readonly IPathProvider<TCollectionKey> collectionPath;
        private readonly IPathProvider<TElementKey> elementPath;
        private readonly Func<TMetadata, TElementKey> keyOf;
        private readonly string name;
        private readonly IStudioLogger logger;

        public AsyncFileRepositoryRepository(IPathProvider<TCollectionKey> collectionPath, IPathProvider<TElementKey> elementPath,
                                             Func<TMetadata, TElementKey> keyOf, string name, IStudioLogger logger = null)
        {
            this.collectionPath = collectionPath;
            this.elementPath = elementPath;
            this.keyOf = keyOf;
            this.name = name;
            this.logger = logger;
        }

        public Task Add(TCollectionKey collectionKey, TElementKey elementKey, TMetadata metadata)
        {
            return Task.Run(() => AsyncJsonDotNetRepository<TCollectionKey, TMetadata>.Write(GetPath(collectionKey, elementKey), metadata));
        }

        public Task Remove(TCollectionKey collectionKey, TElementKey elementKey)
        {
            return Task.Run(() =>
            {
                var path = GetPath(collectionKey, elementKey);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            });
        }

        public Task<TMetadata> Retrieve(TCollectionKey collectionKey, TElementKey elementKey)
        {
            return Task.Run(() => AsyncJsonDotNetRepository<TCollectionKey, TMetadata>.Read<TMetadata>(GetPath(collectionKey, elementKey)));
        }

        /// <summary>
        /// Writes each value under its own key; values already stored under other keys stay.
        /// </summary>
        public async Task Update(TCollectionKey key, IEnumerable<TMetadata> metadata)
        {
            foreach (var value in metadata)
            {
                await Add(key, keyOf(value), value);
            }
        }

        public Task MoveCollection(TCollectionKey oldKey, TCollectionKey newKey)
        {
            return Task.Run(() =>
            {
                var oldPath = collectionPath.GetPath(oldKey);
                if (Directory.Exists(oldPath))
                {
                    var newPath = collectionPath.GetPath(newKey);
                    Directory.CreateDirectory(Path.GetDirectoryName(newPath));
                    Directory.Move(oldPath, newPath);
                }
            });
        }

        public Task Create(TCollectionKey key, IAsyncEnumerableRepository<TElementKey, TMetadata> metadata)
        {
            return Update(key, metadata);
        }

        /// <summary>
        /// The collection as a repository of its own; enumerating it reads the values stored at
        /// that moment (none when the folder is missing).
        /// </summary>
        public Task<IAsyncEnumerableRepository<TElementKey, TMetadata>> Retrieve(TCollectionKey key)
        {
            return Task.FromResult<IAsyncEnumerableRepository<TElementKey, TMetadata>>(new Collection(this, key));
        }

        /// <summary>
        /// Makes the stored collection hold exactly the given values.
        /// </summary>
        public async Task Update(TCollectionKey key, IAsyncEnumerableRepository<TElementKey, TMetadata> metadata)
        {
            var values = metadata.ToList();
            await Delete(key);
            await Update(key, values);
        }

        public Task Delete(TCollectionKey key)
        {
            return Task.Run(() =>
            {
                var path = collectionPath.GetPath(key);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            });
        }

        private string GetPath(TCollectionKey collectionKey, TElementKey elementKey)
        {
            return Path.Combine(collectionPath.GetPath(collectionKey), elementPath.GetPath(elementKey));
        }

        private IEnumerable<TMetadata> ReadAll(TCollectionKey key)
        {
            var path = collectionPath.GetPath(key);
            if (!Directory.Exists(path))
            {
                return Enumerable.Empty<TMetadata>();
            }

            var values = new List<TMetadata>();
            foreach (var file in Directory.GetFiles(path, "*." + name))
            {
                try
                {
                    values.Add(AsyncJsonDotNetRepository<TCollectionKey, TMetadata>.Read<TMetadata>(file));
                }
                catch (Exception e)
                {
                    logger?.WarnException("Could not read " + file, e);
                }
            }

            return values;
        }

        private class Collection : IAsyncEnumerableRepository<TElementKey, TMetadata>
        {
            private readonly AsyncFileRepositoryRepository<TCollectionKey, TElementKey, TMetadata> owner;
            private readonly TCollectionKey key;

            public Collection(AsyncFileRepositoryRepository<TCollectionKey, TElementKey, TMetadata> owner, TCollectionKey key)
            {
                this.owner = owner;
                this.key = key;
            }

            public Task Create(TElementKey elementKey, TMetadata metadata) => owner.Add(key, elementKey, metadata);

            public Task<TMetadata> Retrieve(TElementKey elementKey) => owner.Retrieve(key, elementKey);

            public Task Update(TElementKey elementKey, TMetadata metadata) => owner.Add(key, elementKey, metadata);

            public Task Delete(TElementKey elementKey) => owner.Remove(key, elementKey);

            public IEnumerator<TMetadata> GetEnumerator() => owner.ReadAll(key).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
