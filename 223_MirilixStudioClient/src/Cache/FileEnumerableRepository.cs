/*
 * Keeps one JSON file per element in a single directory, naming each file through the element-name
 * provider for the element key. Create simply forwards to Update, and both replace the whole file.
 * Enumeration lists files with the configured extension under a read lock, deserializes each one
 * and skips any that fail. The lock comes from the constructor rather than being created here, so
 * it is shared with whatever object supplied it, and reads here wait on that owner's writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.Cache
{
    public class FileEnumerableRepository<TElementKey, TMetadata> : IEnumerableRepository<TElementKey, TMetadata>
    {
        private readonly string _basePath;
        private readonly string _extension;
        private readonly XmlSerializer _serializer;
        private readonly IPathProvider<TElementKey> _elementNameProvider;
        private readonly ReaderWriterLockSlim _lockSlim;
        /// <summary>
        /// All five arguments are stored as given; callers that pass the same lock instance make
        /// enumeration here wait on their own write-locked operations.
        /// </summary>
        public FileEnumerableRepository(
                                string DirectoryPath, 
                                string FileExtension, 
                                IPathProvider<TElementKey> elementNameProvider, 
                                XmlSerializer Serializer,
                                ReaderWriterLockSlim lockSlim)
        {
            _basePath = DirectoryPath;
            _extension = FileExtension;
            _serializer = Serializer;
            _elementNameProvider = elementNameProvider;
            _lockSlim = lockSlim;
        }

        public void Create(TElementKey key, TMetadata metadata)
        {
            this.Update(key, metadata);
        }

        /// <summary>
        /// No lock is taken here. A missing file surfaces as the exception thrown by
        /// File.ReadAllText.
        /// </summary>
        public TMetadata Retrieve(TElementKey key)
        {
            var path = Path.Combine(_basePath, _elementNameProvider.GetPath(key));
            return DeserializeFromJson(path);
        }

        public void Update(TElementKey key, TMetadata metadata)
        {
            var path = Path.Combine(_basePath, _elementNameProvider.GetPath(key));
            SerializeElementsToJSON(path, metadata);
        }

        public void Delete(TElementKey key)
        {
            var path = Path.Combine(_basePath, _elementNameProvider.GetPath(key));
            DeleteElement(path);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// File.WriteAllText creates or overwrites the file. No lock is taken, so writes here do
        /// not wait for a running enumeration.
        /// </summary>
        private void SerializeElementsToJSON(string path, TMetadata metadata)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(metadata));
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<TMetadata> GetEnumerator()
        {
            // Because this is an iterator, the read lock is taken on the first MoveNext, not when
            // GetEnumerator is called. It is released when the loop ends or the enumerator is
            // disposed, so callers must finish or dispose it.
            _lockSlim.EnterReadLock();
            try
            {
                // Creating the directory lets a collection that was never written enumerate as
                // empty instead of throwing.
                if (!Directory.Exists(_basePath))
                    Directory.CreateDirectory(_basePath);

                var filesInDirectory = Directory.EnumerateFiles(_basePath).Where(SupportedExtensions);

                // ToList snapshots the file names before anything is yielded, so files added or
                // removed during iteration do not disturb the listing.
                foreach (var file in filesInDirectory.ToList())
                {
                    TMetadata result = default(TMetadata);
                    try
                    {
                        result = DeserializeFromJson(file);
                    }
                    catch (Exception)
                    {
                        // A file that cannot be read or parsed is skipped, so the sequence can be
                        // shorter than the number of matching files.
                        continue;
                    }
                    yield return result;
                }
            }
            finally
            {
                _lockSlim.ExitReadLock();
            }
        }
        private TMetadata DeserializeFromJson(string path)
        {
            int retryCapacity = 3;
            while (retryCapacity-- > 0)
            {
                var jsonObject = File.ReadAllText(path);
                return JsonConvert.DeserializeObject<TMetadata>(jsonObject);
            }
            throw new Exception("Couldn't find file");
        }
        
        private void DeleteElement(string path)
        {
            if (File.Exists(path))
                File.Delete(path);

        }
        
        #region static Methods
        /// <summary>
        /// Only the end of the full path is checked: with ".json" as the extension, "a.json"
        /// matches and "a.json.bak" does not.
        /// </summary>
        private bool SupportedExtensions(string s)
        {
            return s.EndsWith(_extension);
        }
        #endregion
    }
}
