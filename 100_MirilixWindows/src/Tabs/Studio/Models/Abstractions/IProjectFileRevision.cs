/*
 * Describes one history entry of a file as a full IProjectFile. It adds record type, timestamp,
 * author, comment, revision number and ID, availability and restorability flags, and its own size
 * and CRC beside the file's Size and CRC.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using System;

    public interface IProjectFileRevision : IProjectFile, IProjectItem
    {
        DisplayKey DisplayKey { get; }

        ProjectItemHistoryRecordType Type { get; }

        DateTime Timestamp { get; }

        string UserEmail { get; }

        string UserName { get; }

        string Comment { get; }

        int RevisionID { get; }

        int RevisionNumber { get; }

        bool RevisionAvailable { get; }

        bool RevisionRestorable { get; }

        bool IsLatestRevision { get; }

        long RevisionSize { get; }

        int RevisionCRC { get; }
    }
}
