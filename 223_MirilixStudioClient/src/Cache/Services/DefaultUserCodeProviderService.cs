using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.UserAgents;

namespace Mirilix.Studio.Client.Cache.Services
{
    /// <summary>
    /// Assigns each server and e-mail pair a stable integer user code. The codes are cached in
    /// memory and persisted to one XML file that is shared across processes through a named mutex.
    /// </summary>
    public class DefaultUserCodeProviderService : IUserCodeProvider
    {
        /// <summary>
        /// The "Global\" prefix puts the mutex in the global namespace, so processes in all
        /// sessions share it and the mapping file stays in one order.
        /// </summary>
        private const string MutexID = "Global\\Mirilix.{7792FFB3-0172-4B73-9C59-DCC651EC3126}";
        /// <summary>
        /// Property path provider.
        /// </summary>
        private readonly IPathProvider m_oPathProvider;
        /// <summary>
        /// User codes of the type UserCodeMetadata.
        /// </summary>
        private readonly Dictionary<UserCodeKey, UserCodeMetadata> m_oUserCodes;

        /// <summary>
        /// Whether or not this mapping service is in read only mode.
        /// Returns false when unset.
        /// </summary>
        public bool ReadOnlyEnabled
        {
            // Reading the property also fixes it: an unset value becomes false for good.
            get
            {
                if (!m_oReadOnlyEnabled.HasValue)
                {
                    m_oReadOnlyEnabled = false;
                }

                return m_oReadOnlyEnabled.Value;
            }
            set
            {
                // Write-once: a second set, or a set after the first read, throws
                // InvalidOperationException.
                if (m_oReadOnlyEnabled.HasValue)
                {
                    throw new InvalidOperationException();
                }

                m_oReadOnlyEnabled = value;
            }
        }
        /// <summary>
        /// Readonly setting.
        /// </summary>
        private bool? m_oReadOnlyEnabled;

        /// <summary>
        /// Gives the user agent recorded with each new user code.
        /// </summary>
        private readonly IUserAgentFactory m_oUserAgentFactory;

        /// <summary>
        /// Initializes class.
        /// </summary>
        /// <param name="pPathProvider">Property path provider.</param>
        public DefaultUserCodeProviderService(IPathProvider pPathProvider)
        {
            m_oPathProvider = pPathProvider;
            m_oUserCodes = new Dictionary<UserCodeKey, UserCodeMetadata>(new UserCodeKeyEqualityComparer());
        }

        /// <summary>
        /// Initializes class in the given mode; in read only mode new codes are kept in memory only.
        /// </summary>
        /// <param name="pReadOnly">Whether the mapping file is left unwritten.</param>
        /// <param name="pPathProvider">Property path provider.</param>
        /// <param name="pUserAgentFactory">The user agent recorded with new codes; the cache client's own when null.</param>
        public DefaultUserCodeProviderService(bool pReadOnly, IPathProvider pPathProvider, IUserAgentFactory pUserAgentFactory = null)
            : this(pPathProvider)
        {
            ReadOnlyEnabled = pReadOnly;
            m_oUserAgentFactory = pUserAgentFactory;
        }

        /// <summary>
        /// Save user codes HashSet(UserCodeMetadata).
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="path">The path.</param>
        public void SaveToDisk(HashSet<UserCodeMetadata> metadata, string path)
        {
            //  Don't save to disk if read only is enabled
            if (ReadOnlyEnabled)
            {
                // In read-only mode nothing is written, and new codes live only in memory.
                return;
            }

            BBMutex mutex = new BBMutex(MutexID, true);
            try
            {
                if (!mutex.WaitOne())
                {
                    // The save is skipped silently if the wait fails.
                    return;
                }

                // FileMode.Create truncates the file, so the set written here replaces the whole
                // mapping.
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add("", "");

                    var settings = new System.Xml.XmlWriterSettings
                    {
                        OmitXmlDeclaration = true,
                        Indent = true,
                        IndentChars = "    "
                    };

                    using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stream, settings))
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(HashSet<UserCodeMetadata>));
                        xmlSerializer.Serialize(xmlWriter, metadata, ns);
                    }
                }
            }
            finally
            {
                mutex.ReleaseMutex();
            }

        }

        /// <summary>
        /// Loads the given user code from disk.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public HashSet<UserCodeMetadata> LoadFromDisk(string path)
        {
            BBMutex mutex = new BBMutex(MutexID, true);
            try
            {
                // The result of the wait is ignored, so the read goes ahead regardless.
                mutex.WaitOne();
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(HashSet<UserCodeMetadata>));

                    // The root must serialize as a HashSet of UserCodeMetadata, or the result is
                    // null and the foreach in the caller throws.
                    return xmlSerializer.Deserialize(stream) as HashSet<UserCodeMetadata>;
                }
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Gets the User Code for the provided Server and User email information.
        /// If this information has previously been set, the previously set value is returned.
        /// Otherwise, a new identifier is created and returned.
        /// </summary>
        /// <param name="pServerHostname">The server hostname.</param>
        /// <param name="pUserEmail">The user email.</param>
        /// <returns>Unique user code match.</returns>
        public int GetUserCodeFor(string pServerHostname, string pUserEmail)
        {
            // The key is matched without regard to case through UserCodeKeyEqualityComparer.
            UserCodeKey userCodeKey = new UserCodeKey(pServerHostname, pUserEmail);
            // A cache hit skips reading the file. The disk is read again only on a miss.
            if (m_oUserCodes.ContainsKey(userCodeKey))
            {
                // verify the mapping file exists
                if (!File.Exists(m_oPathProvider.GetPath()))
                {
                    // save m_oUserCodes to disk
                    SaveToDisk(new HashSet<UserCodeMetadata>(m_oUserCodes.Values), m_oPathProvider.GetPath());
                }

                return m_oUserCodes[userCodeKey].UserCode;
            }

            if (File.Exists(m_oPathProvider.GetPath()))
            {
                var userCodeList = LoadFromDisk(m_oPathProvider.GetPath());
                var cachedUserCodes = m_oUserCodes.ToList();

                // The file is the source of truth for the pairs it holds, so codes added by other
                // processes are picked up; pairs held only in memory are kept.
                m_oUserCodes.Clear();
                foreach (UserCodeMetadata userCodeMetadata in userCodeList)
                {
                    // Add throws ArgumentException if the file holds two entries whose keys
                    // compare equal. HasUserCodeFor instead lets the last entry win.
                    m_oUserCodes.Add(new UserCodeKey(userCodeMetadata.ServerHostname, userCodeMetadata.UserEmail), userCodeMetadata);
                }
                KeepCachedUserCodes(cachedUserCodes);

                if (m_oUserCodes.ContainsKey(userCodeKey))
                {
                    // no need to save m_oUserCodes to disk, the key was loaded from disk already up to date
                    return m_oUserCodes[userCodeKey].UserCode;
                }
            }

            // generate new user code
            int i32UserCode = 0;

            // if any existing entries now or from disk, compute new user code
            if (m_oUserCodes.Any())
            {
                // The next code is one above the highest, so gaps are never reused. For example,
                // codes 0, 1 and 4 give 5. The first code is 0.
                i32UserCode = m_oUserCodes.Select(p => p.Value.UserCode).Max() + 1;
            }
            
            // add the new entry
            var userAgentFactory = m_oUserAgentFactory ?? new UserAgentFactory();
            // The pair was checked absent just above, so Add cannot collide unless another thread
            // runs this method at the same time.
            m_oUserCodes.Add(userCodeKey, new UserCodeMetadata()
            {
                ServerHostname = userCodeKey.ServerHostname,
                UserCode = i32UserCode,
                UserEmail = userCodeKey.UserEmail,
                UserAgent = userAgentFactory.GetUserAgent()
            });

            // save to disk
            SaveToDisk(new HashSet<UserCodeMetadata>(m_oUserCodes.Values), m_oPathProvider.GetPath());

            return i32UserCode;
        }

        /// <summary>
        /// Adds back the pairs held in memory before a reload from disk that the file did not hold.
        /// </summary>
        private void KeepCachedUserCodes(List<KeyValuePair<UserCodeKey, UserCodeMetadata>> pCachedUserCodes)
        {
            foreach (var cachedUserCode in pCachedUserCodes)
            {
                if (!m_oUserCodes.ContainsKey(cachedUserCode.Key))
                {
                    m_oUserCodes.Add(cachedUserCode.Key, cachedUserCode.Value);
                }
            }
        }

        /// <summary>
        /// Convenience method to determine whether a user code association exists for a Server and User email.
        /// </summary>
        /// <param name="pServerHostname">The STUDIO server hostname.</param>
        /// <param name="pUserEmail">The user email.</param>
        /// <returns>Whether user code is found or not.</returns>
        public bool HasUserCodeFor(string pServerHostname, string pUserEmail)
        {
            UserCodeKey userCodeKey = new UserCodeKey(pServerHostname, pUserEmail);

            if (m_oUserCodes.ContainsKey(userCodeKey))
            {
                // Always true here.
                return m_oUserCodes.ContainsKey(userCodeKey);
            }

            if (File.Exists(m_oPathProvider.GetPath()))
            {

                var userCodeList = LoadFromDisk(m_oPathProvider.GetPath());
                var cachedUserCodes = m_oUserCodes.ToList();

                m_oUserCodes.Clear();
                foreach (UserCodeMetadata userCodeMetadata in userCodeList)
                {
                    // The indexer overwrites duplicates instead of throwing, unlike
                    // GetUserCodeFor.
                    m_oUserCodes[new UserCodeKey(userCodeMetadata.ServerHostname, userCodeMetadata.UserEmail)] = userCodeMetadata;
                }
                KeepCachedUserCodes(cachedUserCodes);

                if (m_oUserCodes.ContainsKey(userCodeKey))
                {
                    return m_oUserCodes.ContainsKey(userCodeKey);
                }
            }

            // A lookup never creates a code or writes the file.
            return false;
        }

    }

    /// <summary>
    /// Key for the user code map. It has no equality of its own, so the map relies on
    /// UserCodeKeyEqualityComparer.
    /// </summary>
    public class UserCodeKey
    {
        private readonly string m_oServerHostname;
        private readonly string m_oUserEmail;


        /// <summary>
        /// Initializes a new instance of the <see cref="UserCodeKey"/> class.
        /// </summary>
        /// <param name="pServerHostname">The server hostname.</param>
        /// <param name="pUserEmail">The user email.</param>
        public UserCodeKey(string pServerHostname, string pUserEmail)
        {
            m_oServerHostname = pServerHostname;
            m_oUserEmail = pUserEmail;
        }

        /// <summary>
        /// Gets the server hostname.
        /// </summary>
        public string ServerHostname
        {
            get
            {
                return m_oServerHostname;
            }
        }

        /// <summary>
        /// Gets the user email.
        /// </summary>
        public string UserEmail
        {
            get
            {
                return m_oUserEmail;
            }
        }
    }

    public class UserCodeKeyEqualityComparer : IEqualityComparer<UserCodeKey>
    {
        #region IEqualityComparer<UserCodeKey> Members

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The user code key to compare.</param>
        /// <param name="y">The user code key to which to compare.</param>
        /// <returns>
        /// True if the specified objects are equal; otherwise, false.
        /// </returns>
        public bool Equals(UserCodeKey x, UserCodeKey y)
        {
            // Both parts are compared without case, so "Host" and "host" map to the same code.
            return string.Equals(x.ServerHostname, y.ServerHostname, System.StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(x.UserEmail, y.UserEmail, System.StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <param name="args">The <see cref="UserCodeKey"/> class object.</param>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public int GetHashCode(UserCodeKey args)
        {
            // Lowercasing matches the equality above, so keys that compare equal also hash equal.
            // A null hostname or e-mail throws NullReferenceException here.
            return args.ServerHostname.ToLowerInvariant().GetHashCode() ^ args.UserEmail.ToLowerInvariant().GetHashCode();
        }

        #endregion
    }
}
