using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Records, per session, the id the server gave to an item that was uploaded under a placeholder guid. Each id kind has its
    /// own singleton (see SessionDocumentIdPendingResolver and its siblings).
    /// </summary>
    public abstract class PendingIdResolver<TId>
    {
        /// <summary>
        /// Guards the creation of the singletons and the recorded ids.
        /// </summary>
        protected static readonly object syncRoot = new object();

        private readonly Dictionary<StudioSessionId, Dictionary<Guid, TId>> nonPending = new Dictionary<StudioSessionId, Dictionary<Guid, TId>>();

        /// <summary>
        /// Overwrites any id recorded earlier for the same guid in the same session.
        /// </summary>
        public void SetNonPending(StudioSessionId sessionId, Guid pendingGuid, TId id)
        {
            lock (syncRoot)
            {
                if (!nonPending.TryGetValue(sessionId, out Dictionary<Guid, TId> ids))
                {
                    ids = new Dictionary<Guid, TId>();
                    nonPending.Add(sessionId, ids);
                }
                ids[pendingGuid] = id;
            }
        }
    }
}
