/*
 * Declares a read-only record of one pending change that pairs its original URI and CRC with its
 * current URI, edit time and PendingChangeState.
 */
using System;
using Mirilix.Studio.Client.Cache.Metadata;

namespace Mirilix.Studio.Client.Projects.PendingChanges
{
    public interface IPendingChangeItem
    {
        int ID { get; }
        string Name { get; }
        string CurrentURI { get; }
        string OriginalURI { get; }
        int OriginalCRC { get; }
        Guid Guid { get; }
        DateTime EditTimestamp { get; }
        PendingChangeState State { get; }
    }
}
