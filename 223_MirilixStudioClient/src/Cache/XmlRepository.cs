/*
 * Keeps one metadata object per key as an XML file, with the path for each key coming from the
 * injected path provider. Create and Update overwrite the file, Retrieve loads it only when it
 * exists, and Delete removes it. Saves and loads take this instance's reader-writer lock and are
 * tried up to three times with a 300 ms pause between tries.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client.Cache
{
    public class XmlRepository<TKey, TMetadata> : IRepository<TKey, TMetadata>
        where TMetadata : class, new()
    {
        /// <summary>
        /// Three tries: retryCount-- &gt; 0 passes for 3, 2 and 1.
        /// </summary>
        private const int DefaultRetryCount = 3;
        
        /// <summary>
        /// Built once for TMetadata and shared by every save and load of this instance.
        /// </summary>
        private readonly System.Xml.Serialization.XmlSerializer xmlSerializer;
        private readonly IPathProvider<TKey> pathProvider;
        private readonly ReaderWriterLockSlim sync;

        public XmlRepository(IPathProvider<TKey> pathProvider)
        {
            this.pathProvider = pathProvider;
            this.sync = new ReaderWriterLockSlim();
            
            xmlSerializer = new XmlSerializer(typeof (TMetadata));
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
                        using (MemoryStream buffer = new MemoryStream())
                        {
                            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                            // The empty prefix-to-namespace pair keeps the serializer from adding
                            // its default xsi and xsd declarations to the root element.
                            ns.Add("", "");
                            XmlWriterSettings settings = new XmlWriterSettings()
                            {
                                OmitXmlDeclaration = true,
                                Indent = true,
                                IndentChars = "    "
                            };
                            
                            using (XmlWriter xmlWriter = XmlWriter.Create(buffer, settings))
                            {
                                // A serialization error here happens before the file is opened, so
                                // the existing file is not truncated; the error is then retried
                                // like any other failure.
                                xmlSerializer.Serialize(xmlWriter, metadata, ns);
                            }

                            // The XML is fully built in memory before the file is opened, and the
                            // stream is disposed before the lock is released.
                            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                // FileMode.Create truncates any old content first, and
                                // FileShare.None keeps other handles off the file while it is
                                // written.
                                buffer.WriteTo(stream);
                            }
                            return;
                        }
                    }
                    catch
                    {
                        // Any failure, including a missing folder, waits and retries; after the
                        // third try the method returns without writing or throwing.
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
                        // FileShare.Read lets other readers open the file at the same time, but
                        // not writers.
                        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The as cast gives null instead of throwing if the result is not a
                            // TMetadata.
                            return xmlSerializer.Deserialize(stream) as TMetadata;
                        }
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

            // Reached when all three tries failed, so callers get null here as they do for a
            // missing file.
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
            // If the file vanishes between this check and the load, the load spends its retries
            // and returns null.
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
