/*
 * Read-only view of a pending change: ID, name, original URI and CRC, a Guid, edit timestamp and a
 * state.
 */
using Mirilix.Studio.Client.Cache.Metadata;
using System;

namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    public interface IPendingChangeItem
    {
        int ID { get; }
            
        string Name { get; }

        string OriginalURI { get; }

        int OriginalCRC { get; }

        Guid Guid { get; }

        DateTime EditTimestamp { get; }

        PendingChangeState State { get; }
    }
}
