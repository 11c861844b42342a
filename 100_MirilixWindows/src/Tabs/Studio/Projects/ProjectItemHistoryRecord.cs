using System;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
    /// <summary>
    /// How a revision or local edit is marked in the history view.
    /// </summary>
    public enum DisplayKey
    {
        Revision,
        Rogue,
        Compliant,
        Conflict
    }
}

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Pending is 100, well away from the server types 0 to 3, so a local not-yet-sent entry cannot
    /// collide with them; Unknown is -1.
    /// </summary>
    public enum ProjectItemHistoryRecordType
    {
        [LocalizableDescription("Unknown")]
        Unknown = -1,

        [LocalizableDescription("Added")]
        Added = 0,

        [LocalizableDescription("CheckedIn")]
        CheckedIn = 1,

        [LocalizableDescription("Copy")]
        Copy = 2,

        [LocalizableDescription("Move")]
        Move = 3,

        [LocalizableDescription("Pending")]
        Pending = 100
    }
}

namespace Mirilix.Windows.Tabs.Studio.Projects
{
    /// <summary>
    /// One revision of a project file, as listed by GetProjectItemHistoryByID.
    /// </summary>
    public interface IProjectFileRevision : IStudioProjectFile
    {
        DisplayKey DisplayKey { get; }
        ProjectItemHistoryRecordType Type { get; }

        DateTime Timestamp { get; }
        String UserEmail { get; }
        String UserName { get; }
        String Comment { get; }

        /// <summary>
        /// RevisionID is the key sent to the service; RevisionNumber is the count shown to the
        /// user.
        /// </summary>
        int RevisionID { get; }

        int RevisionNumber { get; }

        /// <summary>
        /// Whether or not the file contents for this version of the file are available for viewing.
        /// </summary>
        bool RevisionAvailable { get; }

        /// <summary>
        /// Whether or not this version can be restored as the head revision.
        /// </summary>
        bool RevisionRestorable { get; }

        /// <summary>
        /// Whether or not this version is the latest (the head revision).
        /// </summary>
        bool IsLatestRevision { get; }

        /// <summary>
        /// The file size of this revision.
        /// </summary>
        long RevisionSize { get; }

        /// <summary>
        /// The CRC for this revision's file contents.
        /// </summary>
        int RevisionCRC { get; }
    }
}
