/*
 * Exposes a read-only record of one pending change to a project file: its identity, current and
 * original URI, original CRC, edit time and PendingChangeState.
 */
using System;
using Mirilix.Studio.Client.Cache.Metadata;

namespace Mirilix.Windows.Tabs.Studio.Projects.PendingChanges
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
