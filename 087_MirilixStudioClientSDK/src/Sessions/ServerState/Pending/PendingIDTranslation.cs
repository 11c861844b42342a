using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
    /// <summary>
    /// The id the server gave to an item that was uploaded under a pending guid.
    /// </summary>
    [DataContract]
    public class PendingIDTranslation
    {
        [DataMember]
        public Guid Guid;

        [DataMember]
        public long ID;
    }

    /// <summary>
    /// The translations read from the session's cache when its uploader starts, by guid.
    /// </summary>
    public class CachedPendingIDTranslations
    {
        public static CachedPendingIDTranslations Instance { get; } = new CachedPendingIDTranslations();

        private Dictionary<Guid, long> translations = new Dictionary<Guid, long>();

        public void SetCachedPendingIDTranslations(IEnumerable<PendingIDTranslation> pendingIdTranslations)
        {
            var byGuid = new Dictionary<Guid, long>();
            foreach (var translation in pendingIdTranslations)
            {
                byGuid[translation.Guid] = translation.ID;
            }

            translations = byGuid;
        }
    }
}
