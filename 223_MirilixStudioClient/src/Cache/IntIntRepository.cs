/*
 * Persists one Dictionary<int,int> per key as a file that holds the JSON object with its outer
 * braces removed, so new pairs can be appended without rewriting the file. Loading wraps the text
 * back in braces before deserializing it. Saving and loading each make up to three attempts, 300
 * ms apart, under an instance lock. Add creates the file for the first pair and appends to it
 * afterwards. Deleting takes no lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.Cache
{
    public class IntIntRepository<TKey> : IRepository<TKey, Dictionary<int, int>>
    {
        readonly IPathProvider<TKey> _pathProvider;
        readonly ReaderWriterLockSlim _lockSlim;
        public IntIntRepository(IPathProvider<TKey> pathProvider)
        {
            _pathProvider = pathProvider;
            _lockSlim = new ReaderWriterLockSlim();
        }

        /// <summary>
        /// If all three attempts throw, the method returns without writing and without throwing.
        /// </summary>
        public void SaveToDisk(Dictionary<int, int> metadata, string path)
        {
            _lockSlim.EnterWriteLock();
            try
            {
                int retryCapacy = 3;
                while (retryCapacy-- > 0)
                {
                    try
                    {
                        var things = JsonConvert.SerializeObject(metadata);
                        // Strips the first and last characters: {"1":2,"5":7} becomes "1":2,"5":7,
                        // and an empty map {} becomes an empty string.
                        var s = things.Substring(1, things.Length - 2);

                        File.WriteAllText(path, s);
                        return;
                    }
                    catch (Exception)
                    {
                        // The thread sleeps while still holding the write lock, so readers wait
                        // through the retries.
                        Thread.Sleep(TimeSpan.FromMilliseconds(300));
                    }
                }
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        public Dictionary<int, int> LoadFromDisk(string path)
        {
            _lockSlim.EnterReadLock();
            try
            {
                int retryCapacy = 3;
                while (retryCapacy-- > 0)
                {
                    try
                    {
                        // Reverses the stripping: file text "1":2,"5":7 becomes {"1":2,"5":7}. An
                        // empty file becomes {}, which loads as an empty dictionary.
                        string wrapperStorage = "{";
                        wrapperStorage += File.ReadAllText(path);
                        wrapperStorage += "}";


                        return JsonConvert.DeserializeObject<Dictionary<int, int>>(wrapperStorage);
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(300));
                    }
                }
            }
            finally
            {
                _lockSlim.ExitReadLock();
            }
            // Reached only after all three attempts have thrown.
            return null;
        }

        /// <summary>
        /// Takes no lock, and any deletion error is silently ignored.
        /// </summary>
        public void DeleteFromDisk(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

        public void Create(TKey key, Dictionary<int, int> metadata)
        {
            SaveToDisk(metadata, _pathProvider.GetPath(key));
        }

        public Dictionary<int, int> Retrieve(TKey key)
        {
            // A missing file returns null, the same result as a file that failed to load three
            // times.
            if (File.Exists(_pathProvider.GetPath(key)))
                return LoadFromDisk(_pathProvider.GetPath(key));
            else
                return null;
        }

        public void Update(TKey key, Dictionary<int, int> metadata)
        {
            SaveToDisk(metadata, _pathProvider.GetPath(key));
        }

        public void Delete(TKey key)
        {
            if (File.Exists(_pathProvider.GetPath(key)))
                DeleteFromDisk(_pathProvider.GetPath(key));
        }

        public void Add(TKey key, Tuple<int, int> newItem)
        {
            string path = _pathProvider.GetPath(key);

            // The first pair goes through Create, which serializes the whole map. Later pairs are
            // appended as text.
            if (!File.Exists(_pathProvider.GetPath(key)))
            {
                var repo = new Dictionary<int, int>();
                repo.Add(newItem.Item1, newItem.Item2);

                Create(key, repo);
            }
            else
            {
                // Written as ,"1":"2"; the quoted value still reads back as an int. The leading
                // comma is dropped when appended to a file holding an empty map.
                string result = string.Format(",\"{0}\":\"{1}\"", newItem.Item1, newItem.Item2);
                //using concurrent clients in a server scenario isn't a use case that this was created for,  this is just to makesure we don't have problems if we use it in a server/enterprise scenario.
                _lockSlim.EnterWriteLock();
                try
                {
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        // The length checked is the file size at the moment of appending. For an
                        // empty file, "1":"2" is written without the leading comma.
                        sw.Write(sw.BaseStream.Length == 0 ? result.Substring(1) : result);
                    }
                }
                finally
                {
                    _lockSlim.ExitWriteLock();
                }
            }
        }
    }
}
