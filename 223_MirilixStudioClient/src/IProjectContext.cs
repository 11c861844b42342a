/*
 * Declares the client-side view of one Studio project, joining the project's properties from
 * IStudioProject and its item lookup from IProjectItemRepository to the operations a client
 * performs on it. Callers act on files, folders, revisions, sessions and permissions through these
 * methods and follow changes through the thirty-one events. The move and copy methods take names
 * and raw IDs, while most other item operations take IStudioProjectFile or IStudioProjectFolder
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;

using DradeZa;
using PDF = DradeZa;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client
{
    public interface IProjectContext : IStudioProject, IProjectItemRepository
    {
        /// <summary>
        /// Upload, download and check-in progress all use TransferEventArgs, so one handler can
        /// serve all three events.
        /// </summary>
        event EventHandler<TransferEventArgs> UploadProgressEvent;
        event EventHandler<UpdatedProjectFolderEventArgs> UpdatedProjectFolderEvent;
        event EventHandler<UpdatedProjectFileEventArgs> UpdatedProjectFileEvent;
        event EventHandler<UpdatedProjectEventArgs> UpdatedProjectEvent;
        event EventHandler<UndoCheckOutFileEventArgs> UndoCheckOutFileEvent;
        event EventHandler<SentFileToSessionEventArgs> SentFileToSessionEvent;
        event EventHandler<RenamedFolderEventArgs> RenamedFolderEvent;
        event EventHandler<RenamedFileEventArgs> RenamedFileEvent;
        event EventHandler<RemovedFolderFromHierarchyEventArgs> RemovedFolderFromHierarchyEvent;
        event EventHandler<RemovedFileFromHierarchyEventArgs> RemovedFileFromHierarchyEvent;
        event EventHandler<ProjectLeftEventArgs> ProjectLeftEvent;
        event EventHandler<ProjectJoinedEventArgs> ProjectJoinedEvent;
        event EventHandler<DetectedMissingPendingChangeEventArgs> DetectedMissingPendingChangeEvent;
        event EventHandler<ProjectFileOpenedEventArgs> ProjectFileOpenedEvent;
        event EventHandler<ProjectFileClosingEventArgs> ProjectFileClosingEvent;
        event EventHandler<ProjectFileClosedEventArgs> ProjectFileClosedEvent;
        event EventHandler<FinalizeProjectSessionFileEventArgs> FinalizeProjectSessionFileEvent;
        event EventHandler<EditOfflineRequestedEventArgs> EditOfflineRequestedEvent;
        event EventHandler<TransferEventArgs> DownloadProgressEvent;
        event EventHandler<DiscardChangesRequestedEventArgs> DiscardChangesRequestedEvent;
        event EventHandler<CheckedOutFileEventArgs> CheckedOutFileEvent;
        event EventHandler<CheckedInFileEventArgs> CheckedInFileEvent;
        event EventHandler<TransferEventArgs> CheckInProgressEvent;
        /// <summary>
        /// Each batch event has a single-item counterpart, such as BatchAddedFileToHierarchyEvent
        /// beside AddedFileToHierarchyEvent.
        /// </summary>
        event EventHandler<BatchUpdatedProjectFileEventArgs> BatchUpdatedProjectFileEvent;
        event EventHandler<BatchRemovedFolderFromHierarchyEventArgs> BatchRemovedFolderFromHierarchyEvent;
        event EventHandler<BatchRemovedFileFromHierarchyEventArgs> BatchRemovedFileFromHierarchyEvent;
        event EventHandler<BatchAddedFileToHierarchyEventArgs> BatchAddedFileToHierarchyEvent;
        event EventHandler<AddedFolderToHierarchyEventArgs> AddedFolderToHierarchyEvent;
        event EventHandler<AddedFileToHierarchyEventArgs> AddedFileToHierarchyEvent;
        /// <summary>
        /// These two carry plain EventArgs and are named as the start and end of a batch hierarchy
        /// update.
        /// </summary>
        event EventHandler<EventArgs> BatchUpdateHierarchyStartEvent;
        event EventHandler<EventArgs> BatchUpdateHierarchyEndEvent;

        String Email { get; }
        /// <summary>
        /// It has a setter, so the pending-change service can be assigned or replaced after
        /// construction.
        /// </summary>
        IPendingChangesService PendingChangesService { get; set; }

        void UpdateProjectFolderInfo(IStudioProjectFolder pProjectFolder);
        void UpdateProjectFileInfo(IStudioProjectFile pProjectFile);
        void UndoCheckOut(IStudioProjectFile pProjectFile);
        /// <summary>
        /// Overloaded for folders and files, and IStudioProjectItem also declares a ToggleSyncState
        /// that takes a repository.
        /// </summary>
        void ToggleSyncState(IStudioProjectFolder target);
        void ToggleSyncState(IStudioProjectFile target);
        /// <summary>
        /// IPendingChangesService declares the same pair of conflict-detection switches.
        /// </summary>
        void StopDetectingConflicts();
        void StartDetectingConflicts();
        void SaveChangesAndLeaveAbruptly();
        void Open(IStudioProjectFile projectFile);
        void Join();
        void FinalizeProjectSessionFile(IStudioProjectFile projectFile);
        void EditOffline(IStudioProjectFile targetFile);
        void DownloadProjectFileTo(String downloadTargetPath, IStudioProjectFile pProjectFile);
        void DownloadProjectFileRevisionTo(String downloadTargetPath, IProjectFileRevision pRevision);
        void RestoreRevision(IProjectFileRevision pRevision);
        void DiscardChanges(IStudioProjectFile targetFile);
        void CopyInvitation();
        void Close(IStudioProjectFile targetFile, PDF.Document pDocument);
        void CheckoutFileToSession(IStudioProjectFile pProjectFile, String pSessionID);
        /// <summary>
        /// The integer CRC override parallels crcOverride on
        /// IPendingChangesService.CreatePendingChange, but no CRCSource is passed here.
        /// </summary>
        void CheckOut(IStudioProjectFile pProjectFile, Int32 pCRCOverride);
        /// <summary>
        /// pIsMajor is nullable, so a caller can pass true, false or no choice at all.
        /// </summary>
        void CheckIn(IStudioProjectFile pProjectFile, String pComment, Boolean? pIsMajor);
        /// <summary>
        /// Queueing and FlushSessionFinalizationQueue form a queue-then-flush pair beside the
        /// direct FinalizeProjectSessionFile.
        /// </summary>
        void QueueForSessionFinalization(IStudioProjectFile pProjectFile);
        void FlushSessionFinalizationQueue();
        /// <summary>
        /// The Boolean detect call and the void create call form a pair beside
        /// DetectedMissingPendingChangeEvent.
        /// </summary>
        Boolean DetectMissingPendingChangeFor(IStudioProjectFile pProjectFile);
        void CreateMissingPendingChangeFor(IStudioProjectFile pProjectFile);
        String CreateSessionAndJoin(String pSessionName);
        Int32 GetCRCFromPendingChangeFor(IStudioProjectFile targetFile);
        Boolean UpdateUserAccess(String pUserEmail, Int32 pStatus);
        Boolean UpdateStatistics();
        Boolean UpdateProjectSettings();
        Boolean UpdateProjectInfo();
        /// <summary>
        /// Permission values are typed Object, as is the result of BuildCustomPermissionObject, so
        /// callers must know the concrete type before casting them.
        /// </summary>
        Boolean UpdatePermissions(Dictionary<OrganizationUnit, Object> pPermissions);
        Boolean SendProjectInvite(String pInviteeEmail, String pMessage);
        Boolean RenameProject(String pNewName);
        Boolean RenameFolder(IStudioProjectFolder pFolder, String pName);
        Boolean RenameFile(IStudioProjectFile pFile, String pName);
        /// <summary>
        /// Default arguments come from the static type at the call site, so through this interface
        /// showByForce is true and recursive is false whatever an implementation declares.
        /// </summary>
        Boolean RefreshFolderContents(IStudioProjectFolder target, Boolean showByForce = true, Boolean recursive = false);
        /// <summary>
        /// Move and copy take a name, a source ID and a target folder ID instead of item objects.
        /// </summary>
        Boolean MoveFolderToFolder(String pFromFolderName, Int32 pFromFolderID, Int32 pToFolderID);
        Boolean MoveFileToFolder(String pFromFileName, Int32 pFromFileID, Int32 pToFolderID);
        Boolean Leave();
        Boolean IsOpen(IStudioProjectFile targetFile);
        Boolean IsFeatureSupported(Feature feature);
        Boolean HasRogueEdit(IStudioProjectFile targetFile);
        Boolean HasPendingChange(IStudioProjectFile targetFile);
        Boolean HasConflictFor(IStudioProjectFile targetFile);
        Boolean HasCompliantEditFor(IStudioProjectFile targetFile);
        Boolean DetectConflictFor(IStudioProjectFile targetFile);
        Boolean DeleteFolder(IStudioProjectFolder pFolder);
        Boolean DeleteFile(IStudioProjectFile pProjectFile);
        Boolean CopyFileToFolder(String pFromFileName, Int32 pFromFileID, Int32 pToFolderID);
        IStudioProjectFolder LoadProjectFolderByPath(String pProjectPartialPath);
        /// <summary>
        /// showByForce defaults to false here but to true on RefreshFolderContents.
        /// </summary>
        IStudioProjectFolder LoadProjectFolderByID(Int32 projectFolderID, Boolean showByForce = false);
        IStudioProjectFolder AddFolderToFolder(String newFolderName, IStudioProjectFolder parent);
        List<Session> GetSessions();
        List<StudioSessionRestrictedAttendee> GetRestrictedUsers();
        List<OrganizationUnit> GetProjectOrganization();
        IStudioProjectFile LoadProjectFileByPath(String path);
        IStudioProjectFile LoadProjectFileByID(Int32 projectFileID);
        IStudioProjectFile AddFileToFolder(String sourcePath, String fileName, IStudioProjectFolder folder);
        /// <summary>
        /// Takes the file item itself despite the ByID name and returns the revisions as
        /// IProjectFileRevision.
        /// </summary>
        IEnumerable<IProjectFileRevision> GetProjectItemHistoryByID(IStudioProjectFile targetFile);
        Dictionary<OrganizationUnit, Object> GetProjectPermissions();
        Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships();
        /// <summary>
        /// Returns a MirilixCollaborationResponse for a folder ID, not item objects.
        /// </summary>
        MirilixCollaborationResponse GetAllProjectItems(Int32 targetFolderID);
        IStudioProjectFileSystem GetFileSystem();
        /// <summary>
        /// The parameterless factories sit beside a CreateFile that takes a parent folder ID and a
        /// name, and CreateRootFolder makes the root.
        /// </summary>
        IStudioProjectFile CreateFile();
        IStudioProjectFile CreateFile(Int32 pParentFolderID, String pName);
        IStudioProjectFolder CreateFolder();
        IStudioProjectFolder CreateRootFolder();
        List<OrganizationUnit> GetGroupMembers(OrganizationUnit pGroup);
        Dictionary<OrganizationUnit, Object> GetProjectFolderPermissions();
        Object BuildCustomPermissionObject(List<FolderPermission> permissions, Boolean pProjectWide);
        IStudioCacheService CacheService { get; }
    }
}
