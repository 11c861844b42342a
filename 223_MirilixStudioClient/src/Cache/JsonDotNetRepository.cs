/*
 * Stores one metadata object per key as a JSON file, with the path for each key coming from the
 * injected path provider. Create and Update overwrite the file through SaveToDisk, Retrieve loads
 * it only if it exists, and Delete removes it. Each instance's reader-writer lock lets loads run
 * together but keeps saves exclusive, and both loads and saves are tried up to three times.
 */
using System;
using System.IO;
using System.Threading;
using Mirilix.Studio.Client.SDK;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Mirilix.Studio.Client.Cache
{
    public class JsonDotNetRepository<TKey, TMetadata> : IRepository<TKey, TMetadata>
        where TMetadata : class
    {
        /// <summary>
        /// The loops test retryCount-- &gt; 0, so starting at 3 they run with 3, 2 and 1, which
        /// gives three tries.
        /// </summary>
        private const int DefaultRetryCount = 3;

        private readonly IPathProvider<TKey> pathProvider;
        private readonly ReaderWriterLockSlim sync;

        public JsonDotNetRepository(IPathProvider<TKey> pathProvider)
        {
            this.pathProvider = pathProvider;
            this.sync = new ReaderWriterLockSlim();
        }

        public void SaveToDisk(TMetadata metadata, string path)
        {
            sync.EnterWriteLock();
            try
            {
                int retryCount = DefaultRetryCount;
                while (retryCount-- > 0)
                {
                    try
                    {
                        File.WriteAllText(path, JsonConvert.SerializeObject(metadata));
                        return;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // A missing folder is created and the loop writes again, but this uses up
                        // one of the three tries.
                        string directoryName = Path.GetDirectoryName(path);

                        Directory.CreateDirectory(directoryName);
                    }
                    catch
                    {
                        // Other errors wait 300 ms before the next try; after the last try the
                        // method returns without writing or throwing.
                        Thread.Sleep(TimeSpan.FromMilliseconds(300));
                    }
                }
            }
            finally
            {
                sync.ExitWriteLock();
            }
        }

        public TMetadata LoadFromDisk(string path)
        {
            sync.EnterReadLock();
            try
            {
                int retryCount = DefaultRetryCount;
                while (retryCount-- > 0)
                {
                    try
                    {
                        string json = File.ReadAllText(path);

                        return JsonConvert.DeserializeObject<TMetadata>(json);
                    }
                    catch
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(300));
                    }
                }
            }
            finally
            {
                sync.ExitReadLock();
            }

            // Reached only when all three tries failed, so an unreadable file gives null, just as
            // a missing one does in Retrieve.
            return null;
        }

        public void DeleteFromDisk(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            {
                // swallow exception, meh
            }

        }

        #region IRepository Implementation

        public void Create(TKey key, TMetadata metadata)
        {
            SaveToDisk(metadata, pathProvider.GetPath(key));
        }

        public TMetadata Retrieve(TKey key)
        {
            // If the file vanishes between the check and the load, the load spends its retries and
            // returns null.
            if (File.Exists(pathProvider.GetPath(key)))
            {
                return LoadFromDisk(pathProvider.GetPath(key));
            }

            return null;
        }
        public void Update(TKey key, TMetadata metadata)
        {
            SaveToDisk(metadata, pathProvider.GetPath(key));
        }

        public void Delete(TKey key)
        {
            if (File.Exists(pathProvider.GetPath(key)))
            {
                DeleteFromDisk(pathProvider.GetPath(key));
            }

        }
        #endregion

    }
}
