/*
 * Describes one revision of a project file; since it extends IStudioProjectFile, a revision fits
 * wherever a file is expected, with RevisionCRC and RevisionSize beside CRC and Size.
 */
using System;

namespace Mirilix.Studio.Client
{
    public interface IProjectFileRevision : IStudioProjectFile
    {
        DisplayKey DisplayKey { get; }
        ProjectItemHistoryRecordType Type { get; }
        DateTime Timestamp { get; }
        String UserEmail { get; }
        String UserName { get; }
        String Comment { get; }
        Int32 RevisionID { get; }
        Int32 RevisionNumber { get; }
        Boolean RevisionAvailable { get; }
        Boolean RevisionRestorable { get; }
        Boolean IsLatestRevision { get; }
        Int64 RevisionSize { get; }
        Int32 RevisionCRC { get; }
    }
}
