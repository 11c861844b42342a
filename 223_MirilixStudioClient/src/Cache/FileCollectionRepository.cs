using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Repository for file cache.  Directory is the name of the collection and file name is equivalent to the metadata.  
    /// Metadata is aXml Serialized.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TMetadata"></typeparam>
    public class FileCollectionRepository<TKey, TMetadata> : ICollectionRepository<TKey, TMetadata> where TMetadata : new()
    {

        /// <summary>
        /// Built once per repository because constructing an XmlSerializer for a type is costly; it
        /// serializes both reads and writes of TMetadata.
        /// </summary>
        private readonly XmlSerializer _serializer;
        private readonly IPathProvider<TKey> _directoryPathProvider;
        private readonly IPathProvider<TMetadata> _elementNameProvider;
        /// <summary>
        /// Guards whole-collection writes and reads within this instance only; other instances or
        /// processes pointing at the same folders are not covered.
        /// </summary>
        private readonly ReaderWriterLockSlim _lockSlim;
        private readonly string _extension;

        public FileCollectionRepository(IPathProvider<TKey> directoryPathProvider, IPathProvider<TMetadata> elementNameProvider, string elementExtension)
        {
            _directoryPathProvider = directoryPathProvider;
            _elementNameProvider = elementNameProvider;
            _lockSlim = new ReaderWriterLockSlim();

            _serializer = new XmlSerializer(typeof(TMetadata));
            _extension = elementExtension;
        }

        #region Private Methods

        /// <summary>
        /// Saves the element to the file specified by it's path.  Path is provided by the elementnameprovider.
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="path"></param>
        private void SaveElement(TMetadata metadata, string path)
        {
            string filepath = Path.Combine(path, _elementNameProvider.GetPath(metadata));

            // FileMode.Create truncates an existing file, so saving an element with the same name
            // replaces the earlier one.
            using (var stream = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // An empty prefix and namespace keep the xsi and xsd declarations off the root
                // element.
                ns.Add("", "");

                var xmlsettings = new XmlWriterSettings
                {
                    OmitXmlDeclaration = true,
                    Indent = true,
                    IndentChars = "    "
                };

                using (var writer = XmlWriter.Create(stream, xmlsettings))
                {
                    _serializer.Serialize(writer, metadata, ns);
                }

            }
        }

        /// <summary>
        /// Deletes the element from the file system by it's path name provided by the elementnameprovider.
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="path"></param>
        private void DeleteElement(TMetadata metadata, string path)
        {
            var filename = Path.Combine(path, _elementNameProvider.GetPath(metadata));
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Saves a collection to the path specified.
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="path"></param>
        private void SaveCollection(IEnumerable<TMetadata> metadata, string path)
        {
            // The collection is read into memory first, since it may be a lazy read of this same
            // folder.
            var items = metadata.ToList();
            // The write lock makes clearing the folder and rewriting it one step for any reader of
            // this instance.
            _lockSlim.EnterWriteLock();
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                else
                {
                    // Every file in the folder is deleted, not just those with the element
                    // extension, so the folder holds exactly the given collection afterwards.
                    foreach (var file in Directory.EnumerateFiles(path))
                    {
                        File.Delete(file);
                    }
                }

                // If saving an element throws partway, the folder is left holding only the
                // elements saved so far.
                foreach(var item in items)
                    SaveElement(item, path);
            }
            finally { _lockSlim.ExitWriteLock(); }
        }

        /// <summary>
        /// Deserializes XML at a given path to MetaData.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private TMetadata DeserializeFromXml(string path)
        {
            int retryCapacity = 3;
            // The body returns or throws on the first pass, so the loop runs once; an open or
            // parse failure propagates to the caller.
            while (retryCapacity-- > 0)
            {

                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return (TMetadata)_serializer.Deserialize(stream);
                }
            }
            throw new Exception("Couldn't find file");
        }

        /// <summary>
        /// Reads a file using an xml seriailizer.  Each file represents a element or metadata item.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private IEnumerable<TMetadata> ReadCollection(string path)
        {
            // The read lock is taken when enumeration starts, not when the method is called, and
            // is held until the caller finishes or disposes the enumerator.
            _lockSlim.EnterReadLock();
            try
            {
                // A missing collection yields an empty sequence and leaves an empty folder behind.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                var filesInDirectory = Directory.EnumerateFiles(path);
                // Only names ending in the configured extension are read, so stray files in the
                // folder are skipped.
                foreach (var file in filesInDirectory.Where(SupportedExtensions))
                {
                    TMetadata result = default(TMetadata);
                    try
                    {
                        result = DeserializeFromXml(file);
                    }
                    catch (Exception)
                    {
                        // Unreadable or malformed files are skipped silently, so the result can
                        // have fewer items than files on disk.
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

        /// <summary>
        /// Deletes a directory based on a primary key.
        /// </summary>
        /// <param name="path"></param>
        private void DeleteDirectory(string path)
        {
            // Delete failures are swallowed; the folder may still exist after Delete returns.
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
            catch (Exception)
            {
            }          
        }

        #endregion

        #region Public Methods

        public void Delete(TKey key)
        {
            // GetPath is called twice, so the provider should return the same path for the same
            // key.
            if (Directory.Exists(_directoryPathProvider.GetPath(key)))
                DeleteDirectory(_directoryPathProvider.GetPath(key));
        }

        public void Create(TKey key, IEnumerable<TMetadata> metadata)
        {
            SaveCollection(metadata, _directoryPathProvider.GetPath(key));
        }

        /// <summary>
        /// Explicit implementation: Retrieve is only reachable through the interface type, and it
        /// returns a lazy sequence that takes the lock when enumerated.
        /// </summary>
        IEnumerable<TMetadata> IRepository<TKey, IEnumerable<TMetadata>>.Retrieve(TKey key)
        {
            return ReadCollection(_directoryPathProvider.GetPath(key));
        }

        public void Update(TKey key, IEnumerable<TMetadata> metadata)
        {
            SaveCollection(metadata, _directoryPathProvider.GetPath(key));
        }

        /// <summary>
        /// Add and Remove take no lock and do not create the folder, so Add throws if the
        /// collection folder does not exist yet.
        /// </summary>
        public void Add(TKey key, TMetadata metadata)
        {
            SaveElement(metadata, _directoryPathProvider.GetPath(key));
        }

        public void Remove(TKey key, TMetadata metadata)
        {
            DeleteElement(metadata, _directoryPathProvider.GetPath(key));
        }

        public void RemoveWhere(TKey key, Func<IEnumerable<TMetadata>, TMetadata> metadataFunc)
        {
            throw new NotSupportedException();
        }

        public void RemoveWhere(TKey key, Func<IEnumerable<TMetadata>, IEnumerable<TMetadata>> metadata)
        {
            throw new NotSupportedException();
        }

        #endregion
        #region Static Functions
        private bool SupportedExtensions(string s)
        {
            return s.EndsWith(_extension);
        }
        #endregion
    }
}
