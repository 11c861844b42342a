/*
 * Wraps a project file together with one history record so that it can be shown as a revision of
 * that file. One constructor builds a placeholder history record from a cached pending change,
 * marks the record Pending and picks a display key from the pending-change state. The other wraps
 * a server history record, translates its operation type and always uses DisplayKey.Revision.
 * Revision members such as Timestamp, Comment, RevisionSize and RevisionCRC read the history
 * record, while every file-level member forwards to the wrapped file. Calls like SetID or
 * ToggleSyncState therefore change that file itself, not this revision.
 */
using Mirilix.Studio.Client.Cache;
using System;

namespace Mirilix.Studio.Client.Projects
{
    public class ProjectFileRevision : IProjectFileRevision
    {
        /// <summary>
        /// Either the record received from the server, or a placeholder built by the pending-change
        /// constructor.
        /// </summary>
        private readonly SDK.Data.ProjectItemHistory m_oResponseObject;
        private readonly ProjectItemHistoryRecordType m_oRecordType;
        private readonly IStudioProjectFile m_oProjectFile;
        private readonly Boolean m_oLatest;
        private readonly DisplayKey m_oDisplayKey;

        public ProjectFileRevision(
            Cache.Metadata.PendingChangeItemMetadata pPendingChange,
            IStudioProjectFile pProjectFile,
            String pUserEmail)
        {
            // A pending change has no server record, so one is built here. Only the timestamp and
            // user email carry data; the IDs are 0, the text fields are empty, and
            // RevisionAvailable is true.
            m_oResponseObject = new SDK.Data.ProjectItemHistory();
            m_oResponseObject.Comment = String.Empty;
            m_oResponseObject.VersionNumber = String.Empty;
            m_oResponseObject.RevisionAvailable = true;
            m_oResponseObject.RevisionID = 0;
            m_oResponseObject.RevisionNumber = 0;
            m_oResponseObject.Timestamp = pPendingChange.EditTimestamp;
            m_oRecordType = ProjectItemHistoryRecordType.Pending;
            m_oResponseObject.UserEmail = pUserEmail;
            m_oResponseObject.UserName = String.Empty;

            m_oProjectFile = pProjectFile;
            // A pending change is never reported as the latest revision.
            m_oLatest = false;

            // Any pending-change state not listed below leaves the display key at the default
            // value of DisplayKey.
            switch (pPendingChange.State)
            {
                case Cache.Metadata.PendingChangeState.CompliantEdit:
                    m_oDisplayKey = DisplayKey.Compliant;
                    break;
                case Cache.Metadata.PendingChangeState.Conflict:
                    m_oDisplayKey = DisplayKey.Conflict;
                    break;
                case Cache.Metadata.PendingChangeState.RogueEdit:
                    m_oDisplayKey = DisplayKey.Rogue;
                    break;
            }
        }

        public ProjectFileRevision(
            SDK.Data.ProjectItemHistory pResponseObject,
            IStudioProjectFile pProjectFile,
            Boolean pLatest
            )
        {
            m_oResponseObject = pResponseObject;
            m_oProjectFile = pProjectFile;
            m_oLatest = pLatest;
            // For example, a record with operation type CheckIn becomes CheckedIn.
            m_oRecordType = Translate(m_oResponseObject.OperationType);
            // Every server revision gets the same display key, whether or not it is the latest.
            m_oDisplayKey = DisplayKey.Revision;
        }

        /// <summary>
        /// Maps the four known operation types one to one. Any other value becomes Unknown instead
        /// of throwing.
        /// </summary>
        private ProjectItemHistoryRecordType Translate(SDK.Data.ProjectItemOperationType type)
        {
            switch (type)
            {
                case SDK.Data.ProjectItemOperationType.Add:
                    return ProjectItemHistoryRecordType.Added;
                case SDK.Data.ProjectItemOperationType.CheckIn:
                    return ProjectItemHistoryRecordType.CheckedIn;
                case SDK.Data.ProjectItemOperationType.Copy:
                    return ProjectItemHistoryRecordType.Copy;
                case SDK.Data.ProjectItemOperationType.Move:
                    return ProjectItemHistoryRecordType.Move;
                default:
                    return ProjectItemHistoryRecordType.Unknown;
            }
        }

        #region IProjectItemHistoryRecord
        public ProjectItemHistoryRecordType Type
        {
            get { return m_oRecordType; }
        }

        public DateTime Timestamp
        {
            get { return m_oResponseObject.Timestamp; }
        }

        public String UserEmail
        {
            get { return m_oResponseObject.UserEmail; }
        }

        public String UserName
        {
            get { return m_oResponseObject.UserName; }
        }

        public String Comment
        {
            get { return m_oResponseObject.Comment; }
        }

        public String VersionNumber
        {
            get { return m_oResponseObject.VersionNumber; }
        }

        public Int32 RevisionID
        {
            get { return m_oResponseObject.RevisionID; }
        }

        public Int32 RevisionNumber
        {
            get { return m_oResponseObject.RevisionNumber; }
        }

        public Boolean RevisionAvailable
        {
            get { return m_oResponseObject.RevisionAvailable; }
        }
        #endregion

        #region IProjectFile

        /// <summary>
        /// This comes from the constructor flag, not from the wrapped file, so it is always false
        /// for a pending change.
        /// </summary>
        public Boolean IsLatestRevision
        {
            get { return m_oLatest; }
        }

        public IProjectContext Project
        {
            get { return m_oProjectFile.Project; }
        }

        public ProjectFileState State
        {
            get { return m_oProjectFile.State; }
        }

        public SDK.Projects.StorageLocationType StorageLocation
        {
            get { return m_oProjectFile.StorageLocation; }
        }

        public Boolean IsPDF
        {
            get { return m_oProjectFile.IsPDF; }
        }

        public Boolean IsSet
        {
            get { return m_oProjectFile.IsSet; }
        }

        public Int32 CRC
        {
            get { return m_oProjectFile.CRC; }
        }

        /// <summary>
        /// This is the file's current size, read live. The size stored for this particular revision
        /// is RevisionSize.
        /// </summary>
        public Int64 Size
        {
            get { return m_oProjectFile.Size; }
        }

        public String LockOwner
        {
            get { return m_oProjectFile.LockOwner; }
        }

        public Int32 ID
        {
            get { return m_oProjectFile.ID; }
        }

        public Guid GUID
        {
            get { return m_oProjectFile.GUID; }
        }

        public SyncState SyncState
        {
            get { return m_oProjectFile.SyncState; }
        }

        public Boolean HasIncludedItems()
        {
            return m_oProjectFile.HasIncludedItems();
        }

        public Int32 ParentFolderID
        {
            get { return m_oProjectFile.ParentFolderID; }
        }

        public String Name
        {
            get { return m_oProjectFile.Name; }
        }

        public DateTime Created
        {
            get { return m_oProjectFile.Created; }
        }

        /// <summary>
        /// Mutating members such as this one act on the wrapped file. Every other holder of that
        /// file sees the change.
        /// </summary>
        public void ClearIncludedItemsCache()
        {
            m_oProjectFile.ClearIncludedItemsCache();
        }

        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            return m_oProjectFile.ComputeSyncState(search);
        }

        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            return m_oProjectFile.ToggleSyncState(search);
        }

        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            return m_oProjectFile.ClearSyncState(search);
        }

        public void UpdatePropertiesFrom(SDK.Data.ProjectFile source, String currentUserEmail)
        {
            m_oProjectFile.UpdatePropertiesFrom(source, currentUserEmail);
        }

        public Boolean DownloadRequired(String pTargetPath)
        {
            return m_oProjectFile.DownloadRequired(pTargetPath);
        }
        
        public String SessionName
        {
            get { return m_oProjectFile.SessionName; }
        }

        public String SessionID
        {
            get { return m_oProjectFile.SessionID; }
        }

        public String SessionOwnerEmail
        {
            get { return m_oProjectFile.SessionOwnerEmail; }
        }

        public void ForceAvailabilityCheck()
        {
            m_oProjectFile.ForceAvailabilityCheck();
        }

        public String Path
        {
            get { return m_oProjectFile.Path; }
        }

        public Boolean IsOpen
        {
            get { return m_oProjectFile.IsOpen; }
        }

        public void SetID(Int32 pNewID)
        {
            m_oProjectFile.SetID(pNewID);
        }

        public Boolean ConflictDetected
        {
            get { return m_oProjectFile.ConflictDetected; }
        }

        public Boolean IsProjectCopyAvailable
        {
            get { return m_oProjectFile.IsProjectCopyAvailable; }
        }

        public DisplayKey DisplayKey
        {
            get { return m_oDisplayKey; }
        }

        /// <summary>
        /// Read from the history record, so this can differ from Size. For example, an older
        /// revision of 1000 bytes can sit on a file that is now 1200 bytes.
        /// </summary>
        public Int64 RevisionSize
        {
            get{ return m_oResponseObject.Size; }
        }

        public Int32 RevisionCRC
        {
            // This is the checksum stored with this revision, in contrast to CRC, which is the
            // wrapped file's current value.
            get{ return m_oResponseObject.CRC; }
        }

        public bool RevisionRestorable
        {
            get { return m_oResponseObject.RevisionRestorable; }
        }

        public int? Permission
        {
            get { return m_oProjectFile.Permission; }
        }
        #endregion
    }
}
