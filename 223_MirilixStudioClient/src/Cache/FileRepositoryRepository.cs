/*
 * Stores collections of elements on disk, with one directory per collection key and one JSON file
 * per element inside it; paths come from the two path providers. One ReaderWriterLockSlim per
 * instance guards writes, deletes, moves and single-element reads. It is also handed to every
 * FileEnumerableRepository returned by Retrieve(key), so enumerating a collection waits on writes
 * made here. Whole-collection saves clear the directory and then write each item while already
 * holding the write lock, naming each file through the element-to-key function. Retrieving a
 * collection only builds a view, and nothing is read until that view is enumerated.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.Cache
{
    public class FileRepositoryRepository<TCollectionKey, TElementKey, TMetadata> : 
        IRepositoryOfRepositories<TCollectionKey, TElementKey, TMetadata> where TMetadata : new() where TCollectionKey : struct where TElementKey : struct
    {

        private readonly XmlSerializer _serializer;
        private readonly IPathProvider<TCollectionKey> _directoryPathProvider;
        private readonly IPathProvider<TElementKey> _elementNameProvider;
        /// <summary>
        /// Maps an element to its element key. It is used only when a whole collection is saved, to
        /// name each file.
        /// </summary>
        private readonly Func<TMetadata, TElementKey> _elementToElementNameFunc;
        private readonly ReaderWriterLockSlim _lockSlim;
        private readonly string _extension;

        public FileRepositoryRepository(IPathProvider<TCollectionKey> directoryPathProvider, IPathProvider<TElementKey> elementNameProvider,
            Func<TMetadata, TElementKey> elementToElementNameFunc, string elementExtension)
        {
            _directoryPathProvider = directoryPathProvider;
            _elementNameProvider = elementNameProvider;
            _elementToElementNameFunc = elementToElementNameFunc;
            _extension = elementExtension;
            // Created with the default constructor, so it does not allow recursive entry. The same
            // thread cannot take it again while holding it.
            _lockSlim = new ReaderWriterLockSlim();
            _serializer = new XmlSerializer(typeof(TMetadata));
        }


        #region Private Methods      

        /// <summary>
        /// Finds the proper path for an elementkey and collection key.
        /// </summary>
        /// <param name="collectionKey"></param>
        /// <param name="elementKey"></param>
        /// <returns></returns>
        private string GetProperPath(TCollectionKey collectionKey, TElementKey elementKey)
        {
            // For example, a collection path "cache/7" and an element name "3.json" combine to
            // "cache/7/3.json".
            return Path.Combine(_directoryPathProvider.GetPath(collectionKey), _elementNameProvider.GetPath(elementKey));
        }

        /// <summary>
        /// Saves an element to a specific path.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="metadata"></param>
        private void SaveElement(string path, TMetadata metadata, bool lockForWrite = true)
        {
            // The folder is derived from the file path so that the first Add to a new collection
            // can create it.
            var dirPath = Path.GetDirectoryName(path);

            // Pass false only when the caller already holds the write lock, as SaveCollection
            // does. Entering again would throw a LockRecursionException.
            if(lockForWrite)
                _lockSlim.EnterWriteLock();
            try
            {
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);
                // Overwrites any existing file, so adding under an existing element key replaces
                // that element.
                File.WriteAllText(path, JsonConvert.SerializeObject(metadata));
            }
            finally
            {
                if(lockForWrite)
                    _lockSlim.ExitWriteLock();
            }
        }

        private void DeleteElement(string path)
        {
            _lockSlim.EnterWriteLock();
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// A missing file surfaces as the exception from File.ReadAllText; the read lock is still
        /// released by the finally block.
        /// </summary>
        private TMetadata ReadElement(string path)
        {
            _lockSlim.EnterReadLock();
            try
            {
                int retryCapacity = 3;
                while (retryCapacity-- > 0)
                {
                    var jsonObject = File.ReadAllText(path);
                    return JsonConvert.DeserializeObject<TMetadata>(jsonObject);
                }
                throw new Exception("Couldn't find file");
            }
            finally
            {
                _lockSlim.ExitReadLock();
            }
        }

        private void SaveCollection(TCollectionKey key, IEnumerable<TMetadata> metadata)
        {
            string path = _directoryPathProvider.GetPath(key);
            // The items are copied before the write lock is taken and before the directory is
            // cleared. When the source is a view of this same collection, its enumeration reads
            // the files and releases the shared read lock first. Without the copy, taking the
            // write lock would throw, and the files being read would already be deleted.
            var items = new List<TMetadata>(metadata);
            _lockSlim.EnterWriteLock();

            try
            {
                // Every file in an existing directory is deleted, whatever its extension, before
                // the items are written. If two items map to the same element key, the later one
                // overwrites the earlier.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                else
                {
                    foreach (var file in Directory.EnumerateFiles(path))
                    {
                        File.Delete(file);
                    }
                }

                foreach (var item in items)
                {
                    // false is passed because this method already holds the write lock.
                    SaveElement(GetProperPath(key, _elementToElementNameFunc(item)), item, false);
                }
            }
            finally { _lockSlim.ExitWriteLock(); }
        }
        
        /// <summary>
        /// If the old directory is missing, an empty directory is created under the new key.
        /// Otherwise the parent of the new path is created and the folder is moved; Directory.Move
        /// throws if the destination already exists.
        /// </summary>
        private void MoveCollectionDirectory(TCollectionKey oldKey, TCollectionKey newKey)
        {
            string path = _directoryPathProvider.GetPath(oldKey);
            string path2 = _directoryPathProvider.GetPath(newKey);
            _lockSlim.EnterWriteLock();
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path2);
                else
                {
                    if(Directory.Exists(path))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path2));
                        Directory.Move(path, path2);
                    }
                }

            }
            finally { _lockSlim.ExitWriteLock(); }
        }
      
        /// <summary>
        /// Gets a repoitory for a specific collection key.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private IEnumerableRepository<TElementKey, TMetadata> GetRepositoryLazy(string path)
        {
            // No file access happens here. The returned view reads files only when it is
            // enumerated, and it takes this instance's lock at that time.
            return new FileEnumerableRepository<TElementKey, TMetadata>(path, _extension, _elementNameProvider, _serializer, _lockSlim);
        }

        /// <summary>
        /// Deletes a directory based on a primary key.
        /// </summary>
        /// <param name="path"></param>
        private void DeleteDirectory(TCollectionKey path)
        {
            var filepath = _directoryPathProvider.GetPath(path);

            _lockSlim.EnterWriteLock();
            try
            {
                // The recursive delete removes the folder together with all its element files; a
                // missing folder is a no-op.
                if (Directory.Exists(filepath))
                    Directory.Delete(filepath, true);
            }
            finally {
                _lockSlim.ExitWriteLock();
            }
        }

        #endregion

        #region Public Methods

        public void Add(TCollectionKey collectionKey, TElementKey elementKey, TMetadata metadata)
        {
            SaveElement(GetProperPath(collectionKey, elementKey), metadata);
        }

        public void Remove(TCollectionKey collectionKey, TElementKey elementKey)
        {
            DeleteElement(GetProperPath(collectionKey, elementKey));
        }

        public TMetadata Retrieve(TCollectionKey collectionKey, TElementKey elementKey)
        {
            return ReadElement(GetProperPath(collectionKey, elementKey));
        }

        public void Create(TCollectionKey key, IEnumerableRepository<TElementKey, TMetadata> metadata)
        {
            // The repository is cast to a sequence of elements and copied before anything is
            // deleted. A view from Retrieve(key) of the same key can therefore be passed back in.
            SaveCollection(key, (IEnumerable<TMetadata>)metadata);
        }

        public IEnumerableRepository<TElementKey, TMetadata> Retrieve(TCollectionKey key)
        {
            string path = _directoryPathProvider.GetPath(key);
            return GetRepositoryLazy(path);
        }

        public void Update(TCollectionKey key, IEnumerableRepository<TElementKey, TMetadata> metadata)
        {
            SaveCollection(key, (IEnumerable<TMetadata>)metadata);
        }

        public void Delete(TCollectionKey key)
        {
            DeleteDirectory(key);
        }

        public void Update(TCollectionKey key, IEnumerable<TMetadata> metadata)
        {
            SaveCollection(key, metadata);
        }

        /// <summary>
        /// Moves the whole folder, so every element file goes with it under the new collection key.
        /// </summary>
        public void MoveCollection(TCollectionKey oldKey, TCollectionKey newKey)
        {
            MoveCollectionDirectory(oldKey, newKey);
        }
        #endregion
    }
}
