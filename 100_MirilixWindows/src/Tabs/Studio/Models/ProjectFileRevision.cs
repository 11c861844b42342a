/*
 * Presents one entry of a project file's history, either a server revision or a local pending
 * change, as an IProjectFileRevision. Revision-level data such as timestamp, user, comment,
 * revision number, size and CRC come from a ProjectItemHistory record. Everything describing the
 * file itself is forwarded to the wrapped IProjectFile, so a revision reports the same ID, name,
 * path and state as its file. The pending-change constructor builds its own record with zeroed
 * revision numbers, while the server constructor keeps the record it is given and maps its
 * operation type.
 */
using System;
using System.Linq;

using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using DisplayKey = Mirilix.Studio.Client.DisplayKey;
    using IProjectItemRepository = Mirilix.Studio.Client.IProjectItemRepository;
    using ProjectItemOperationType = Mirilix.Core.Utilities.Collaboration.ProjectItemOperationType;

    public class ProjectFileRevision : IProjectFileRevision
    {
        #region Fields

        /// <summary>
        /// History record that supplies the revision-level properties; for pending changes it is
        /// built locally and not received from the server.
        /// </summary>
        private readonly ProjectItemHistory _MResponseObject;
        private readonly IProjectFile _MProjectFile;
        /// <summary>
        /// True only when the server constructor is told this is the newest revision;
        /// pending-change revisions are always false.
        /// </summary>
        private readonly bool _MLatest;
        private readonly ProjectItemHistoryRecordType _MHistoryRecordType;
        private readonly DisplayKey _MDisplayKey;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds a revision for an edit that exists only locally. The record gets revision ID and
        /// number 0, an empty comment, version number and user name, and is marked available. Its
        /// timestamp is the pending change's edit time and its user email is the one passed in.
        /// </summary>
        public ProjectFileRevision(PendingChangeItemMetadata pPendingChange, IProjectFile pProjectFile, string pUserEmail)
        {
            this._MResponseObject = new ProjectItemHistory();
            this._MResponseObject.Comment = string.Empty;
            this._MResponseObject.RevisionAvailable = true;
            this._MResponseObject.RevisionID = 0;
            this._MResponseObject.RevisionNumber = 0;
            this._MResponseObject.VersionNumber = string.Empty;
            this._MResponseObject.Timestamp = pPendingChange.EditTimestamp;
            // The record type is Pending whatever the pending change's state is; only the display
            // key below varies with that state.
            this._MHistoryRecordType = ProjectItemHistoryRecordType.Pending;
            this._MResponseObject.UserEmail = pUserEmail;
            this._MResponseObject.UserName = string.Empty;
            this._MProjectFile = pProjectFile; 
            this._MLatest = false;

            // Compliant, conflicting and rogue edits each get their own display key; any other
            // state leaves _MDisplayKey at its default value.
            switch (pPendingChange.State)
            {
                case PendingChangeState.CompliantEdit:
                    this._MDisplayKey = DisplayKey.Compliant;
                    break;
                case PendingChangeState.Conflict:
                    this._MDisplayKey = DisplayKey.Conflict;
                    break;
                case PendingChangeState.RogueEdit:
                    this._MDisplayKey = DisplayKey.Rogue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a revision from a server history record. Every such revision displays with the
        /// Revision key, and its record type comes from the record's operation type.
        /// </summary>
        public ProjectFileRevision(ProjectItemHistory pResponseObject, IProjectFile pProjectFile, bool pLatest)
        {
            this._MResponseObject = pResponseObject;
            this._MProjectFile = pProjectFile;
            this._MLatest = pLatest;

            this._MHistoryRecordType = TranslateRecordType(this._MResponseObject.OperationType);
            this._MDisplayKey = DisplayKey.Revision;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Add, CheckIn, Copy and Move map one-to-one onto Added, CheckedIn, Copy and Move; every
        /// other operation type becomes Unknown.
        /// </summary>
        private ProjectItemHistoryRecordType TranslateRecordType(ProjectItemOperationType pOperationType)
        {
            switch (pOperationType)
            {
                case (ProjectItemOperationType.Add):
                    return ProjectItemHistoryRecordType.Added;
                case (ProjectItemOperationType.CheckIn):
                    return ProjectItemHistoryRecordType.CheckedIn;
                case (ProjectItemOperationType.Copy):
                    return ProjectItemHistoryRecordType.Copy;
                case (ProjectItemOperationType.Move):
                    return ProjectItemHistoryRecordType.Move;
                default:
                    return ProjectItemHistoryRecordType.Unknown;
            }
        }

        #endregion Private Methods

        #region IProjectFileRevision Members

        public ProjectItemHistoryRecordType Type { get { return _MHistoryRecordType; } }

        /// <summary>
        /// Timestamp through RevisionAvailable read the history record, so they describe this
        /// revision and not the file's current state.
        /// </summary>
        public DateTime Timestamp { get { return _MResponseObject.Timestamp; } }

        public string UserEmail { get { return _MResponseObject.UserEmail; } }

        public string UserName { get { return _MResponseObject.UserName; } }

        public string Comment { get { return _MResponseObject.Comment; } }

        public int RevisionID { get { return _MResponseObject.RevisionID; } }

        public int RevisionNumber { get { return _MResponseObject.RevisionNumber; } }

        public bool RevisionAvailable { get { return _MResponseObject.RevisionAvailable; } }

        public bool IsLatestRevision { get { return _MLatest; } }

        #endregion

        #region Protection from responsibility

        /// <summary>
        /// From here on, every member except DisplayKey, VersionNumber and the Revision-prefixed
        /// properties forwards to the wrapped project file. Two revisions wrapping the same file
        /// therefore return identical values for these.
        /// </summary>
        public IProject Project { get { return _MProjectFile.Project; } }

        /// <summary>
        /// Get the ProjectFile State
        /// </summary>
        public ProjectFileState State { get { return _MProjectFile.State; } }

        /// <summary>
        /// Gets the file location, either local or remote
        /// </summary>
        public StorageLocationType StorageLocation { get { return _MProjectFile.StorageLocation; } }

        /// <summary>
        /// Gets if the file can be opened with Revu
        /// </summary>
        public bool IsPDF { get { return _MProjectFile.IsPDF; } }

        /// <summary>
        /// Gets the original CRC
        /// </summary>
        public int CRC { get { return _MProjectFile.CRC; } }

        /// <summary>
        /// Gets the size of the downloaded file
        /// </summary>
        public long Size { get { return _MProjectFile.Size; } }

        public string LockOwner { get { return _MProjectFile.LockOwner; } }

        /// <summary>
        /// This is the file's ID, not RevisionID, so a lookup keyed by ID, such as the
        /// pending-change check in OfflineConflictDetector, treats a revision as its file.
        /// </summary>
        public int ID { get { return _MProjectFile.ID; } }

        public Guid GUID { get { return _MProjectFile.GUID; } }

        public SyncState SyncState { get { return _MProjectFile.SyncState; } }

        public bool HasIncludedItems()
        {
            return _MProjectFile.HasIncludedItems();
        }

        public int ParentFolderID { get { return _MProjectFile.ParentFolderID; } }

        public string Name { get { return _MProjectFile.Name; } }

        public DateTime Created { get { return _MProjectFile.Created; } }

        public void ClearIncludedItemsCache()
        {
            _MProjectFile.ClearIncludedItemsCache();
        }

        /// <summary>
        /// Computing, toggling and clearing the sync state all act on the wrapped file, so a
        /// revision has no sync state of its own.
        /// </summary>
        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            return _MProjectFile.ComputeSyncState(search);
        }

        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            return _MProjectFile.ToggleSyncState(search);
        }

        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            return _MProjectFile.ClearSyncState(search);
        }

        public void UpdatePropertiesFrom(global::Mirilix.Studio.Data.ResponseObjects.ProjectFile source, string currentUserEmail)
        {
            _MProjectFile.UpdatePropertiesFrom(source, currentUserEmail);
        }

        public bool DownloadRequired(string pTargetPath)
        {
            return _MProjectFile.DownloadRequired(pTargetPath);
        }

        public string SessionName { get { return _MProjectFile.SessionName; } }

        public string SessionID { get { return _MProjectFile.SessionID; } }

        public string SessionOwnerEmail { get { return _MProjectFile.SessionOwnerEmail; } }

        /// <summary>
        /// We are going to force an availability check after we have uploaded a file.
        /// At the time of upload, the file is accessible, but the server file list will indicate as false.
        /// </summary>
        public void ForceAvailabilityCheck()
        {
            _MProjectFile.ForceAvailabilityCheck();
        }

        public string Path { get { return _MProjectFile.Path; } }

        /// <summary>
        /// Gets the flag that indicates whether or not the ProjectFile has a local copy AND that copy is open in Revu
        /// </summary>
        public bool IsOpen { get { return _MProjectFile.IsOpen; } }

        /// <summary>
        /// SetID is forwarded, so it renumbers the wrapped file and with it every revision that
        /// wraps that same file object.
        /// </summary>
        public void SetID(int pNewID)
        {
            _MProjectFile.SetID(pNewID);
        }

        public bool ConflictDetected { get { return _MProjectFile.ConflictDetected; } }

        public bool IsProjectCopyAvailable { get { return _MProjectFile.IsProjectCopyAvailable; } }

        public DisplayKey DisplayKey { get { return _MDisplayKey; } }

        /// <summary>
        /// RevisionSize and RevisionCRC come from the history record, whereas Size and CRC above
        /// describe the wrapped file. For pending changes the constructor never sets the record's
        /// size, CRC or restorable flag, so these keep the record's defaults.
        /// </summary>
        public long RevisionSize { get { return _MResponseObject.Size; } }

        public int RevisionCRC { get { return _MResponseObject.CRC; } }

        public bool RevisionRestorable { get { return _MResponseObject.RevisionRestorable; } }

        /// <summary>
        /// The version number of this revision, as the server's history record gives it.
        /// </summary>
        public string VersionNumber { get { return _MResponseObject.VersionNumber; } }

        public bool IsSet { get { return _MProjectFile.IsSet; } }

        public int? Permission { get { return _MProjectFile.Permission; } }

        /// <summary>
        /// These explicit implementations satisfy the SDK-level interfaces by casting the wrapped
        /// file to the same interface. They therefore return the file's implementation of those
        /// members, not the public members above.
        /// </summary>
        Mirilix.Studio.Client.SDK.Projects.StorageLocationType IStudioProjectFile.StorageLocation
        {
            get { return ((IStudioProjectFile)_MProjectFile).StorageLocation; }
        }

        Mirilix.Studio.Client.IProjectContext IStudioProjectItem.Project
        {
            get { return ((IStudioProjectItem)_MProjectFile).Project; }
        }

        void IStudioProjectFile.UpdatePropertiesFrom(Mirilix.Studio.Client.SDK.Data.ProjectFile source, string currentUserEmail)
        {
            ((IStudioProjectFile)_MProjectFile).UpdatePropertiesFrom(source, currentUserEmail);
        }

        #endregion
    }
}
