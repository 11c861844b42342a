using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    /// <summary>
    /// XML serializable HashSet of PendingChangeItem.
    /// </summary>
    [Serializable]
    public class PendingChangesMetadata : HashSet<PendingChangeItemMetadata>, ICopyable<PendingChangesMetadata>
    {
        public PendingChangesMetadata()
            : base(new PendingChangeItemEqualityComparer())
        {
        }

        /// <summary>
        /// Replaces the whole contents; items are shared by reference, not cloned.
        /// </summary>
        public void CopyFrom(PendingChangesMetadata source)
        {
            Clear();
            UnionWith(source);
        }
    }

    /// <summary>
    /// PendingChangeItem as represented in cache.
    /// </summary>
    public class PendingChangeItemMetadata : ICopyable<PendingChangeItemMetadata>
    {
        private string m_sCurrentURI;

        public PendingChangeItemMetadata()
        {
            // Nothing to do here
        }

        public PendingChangeItemMetadata(PendingChangeItemMetadata source)
        {
            CopyFrom(source);
        }

        // Store the edit timestamp so we can figure out of original another instance always has the latest version, we can stop updating URI
        public DateTime EditTimestamp { get; set; }

        /// <summary>
        /// The latest (checked in or not) file that should be synced when overwriting (does not apply to creating new file).
        /// </summary>
        public string CurrentURI
        {
            // An unset or empty current URI falls back to OriginalURI, so readers never see an
            // empty value while OriginalURI is set.
            get
            {
                if (string.IsNullOrEmpty(m_sCurrentURI))
                {
                    return OriginalURI;
                }
                return m_sCurrentURI;
            }
            set
            {
                m_sCurrentURI = value; // Only use this one if it is different from OriginalURI
            }
        }

        /// <summary>
        /// The original file that was used to create or begin editing file (stable - used as a key).
        /// </summary>
        public string OriginalURI { get; set; }

        /// <summary>
        /// Kept around primarily for PendingChanges and determining whether or not a Studio project has the same content as the local version.
        /// </summary>
        public int OriginalCRC { get; set; }

        // ID of the file in the account cache (used to look up the file).
        public int ID { get; set; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
        public PendingChangeState State { get; set; }

        public void CopyFrom(PendingChangeItemMetadata source)
        {
            EditTimestamp = source.EditTimestamp;
            // Copies through the getter, so the copy stores OriginalURI explicitly when the source
            // had no current URI of its own.
            CurrentURI = source.CurrentURI;
            OriginalURI = source.OriginalURI;
            OriginalCRC = source.OriginalCRC;
            ID = source.ID;
            Name = source.Name;
            Guid = source.Guid;
            State = source.State;
        }
    }

    /// <summary>
    /// Two items match when their IDs match, whatever their URIs, names or state.
    /// </summary>
    public class PendingChangeItemEqualityComparer : IEqualityComparer<PendingChangeItemMetadata>
    {
        public bool Equals(PendingChangeItemMetadata x, PendingChangeItemMetadata y)
        {
            return x.ID == y.ID;
        }

        public int GetHashCode(PendingChangeItemMetadata pendingChangeItem)
        {
            // The ID serves directly as the hash, which stays consistent with Equals.
            return pendingChangeItem.ID;
        }
    }
}
