using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Process-wide singleton that hands out a stable placeholder Guid per name id and records the
    /// server-confirmed long id for a name.
    /// </summary>
    public sealed class SessionMarkupResourceIdPendingResolver
    {
        /// <summary>
        /// Read and written only under syncRoot, the same lock that guards instance creation.
        /// </summary>
        private readonly Dictionary<string, long> nonPending = new Dictionary<string, long>();

        // This approach is inspired by http://msdn.microsoft.com/en-us/library/ff650316.aspx
        // Instance var is volatile to guarantee proper multithreaded support across different architectures

        private static volatile SessionMarkupResourceIdPendingResolver _instance;
        private static readonly object syncRoot = new object();

        private Dictionary<string, Guid> _pendingNameGuids;

        private SessionMarkupResourceIdPendingResolver()
        {
        }

        public static SessionMarkupResourceIdPendingResolver Instance
        {
            get
            {
                // Prevent potentially unnecessary locks
                // This reduces locking overhead although may cause unpredictability
                if (_instance != null) return _instance;
                lock (syncRoot)
                {
                    if (_instance == null)
                        _instance = new SessionMarkupResourceIdPendingResolver();
                }

                return _instance;
            }
        }

        /// <summary>
        /// A given name id gets the same Guid on every call; entries are never removed.
        /// </summary>
        public Guid GetPendingGuidForNameId(string nameId)
        {
            lock (syncRoot)
            {
                if (_pendingNameGuids == null)
                {
                    _pendingNameGuids = new Dictionary<string, Guid>();
                }

                // look up the pending id in cache
                // if id doesn't exist, generate a new guid for it
                if (!_pendingNameGuids.ContainsKey(nameId))
                {
                    _pendingNameGuids[nameId] = Guid.NewGuid();
                }

                return _pendingNameGuids[nameId];
            }
        }

        public long GetNonPending(string value)
        {
            lock (syncRoot)
            {
                if (nonPending.ContainsKey(value))
                {
                    return nonPending[value];
                }

                // -1 means no confirmed id has been recorded for this name yet.
                return -1;
            }
        }

        public void SetNonPending(string name, long value)
        {
            lock (syncRoot)
            {
                // Overwrites any id recorded earlier for the same name.
                nonPending[name] = value;
            }
        }
    }
}
