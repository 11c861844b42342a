/*
 * Describes the client-side model of one Studio project, combining IModel, IStudioProject and
 * IProjectItemRepository in a single interface. Callers take a file through checkout, opening,
 * offline editing and then check-in or discard. Revisions, folders, members, permissions and
 * invitations are handled on the same object. Most operations report success as a bool or return a
 * loaded item, while the events tell listeners about hierarchy, checkout, transfer and open or
 * close changes. Pending changes and conflicts are queried per file, with PendingChangesService
 * attached through a settable property. Two pairs of calls split work into start and stop steps,
 * or queue and flush steps.
 */
using Mirilix.Framework;
using Mirilix.Framework.CommandManagement;
using Mirilix.Framework.DocComponents;
using DradeZa;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.PendingChanges;
using Mirilix.Windows.Tabs.Studio.Projects.Repositories;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Sessions.Repositories;
using System;
using System.Collections.Generic;


namespace Mirilix.Windows.Tabs.Studio.Projects
{
    /// <summary>
    /// An implementation also acts as the IProjectItemRepository, so code that expects only the
    /// repository type can be given a project context.
    /// </summary>
    public interface IProjectContext : IModel, IStudioProject, IProjectItemRepository
    {
        // ==== Events ====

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
        /// <summary>
        /// Closing and Closed are separate events, so handlers can act both before and after a file
        /// closes.
        /// </summary>
        event EventHandler<ProjectFileClosingEventArgs> ProjectFileClosingEvent;
        event EventHandler<ProjectFileClosedEventArgs> ProjectFileClosedEvent;
        event EventHandler<FinalizeProjectSessionFileEventArgs> FinalizeProjectSessionFileEvent;
        event EventHandler<EditOfflineRequestedEventArgs> EditOfflineRequestedEvent;
        /// <summary>
        /// Download, upload and check-in progress all use TransferEventArgs, so a handler shared
        /// among them cannot tell from the argument type which transfer it is reporting.
        /// </summary>
        event EventHandler<TransferEventArgs> DownloadProgressEvent;
        event EventHandler<DiscardChangesRequestedEventArgs> DiscardChangesRequestedEvent;
        event EventHandler<CheckedOutFileEventArgs> CheckedOutFileEvent;
        event EventHandler<CheckedInFileEventArgs> CheckedInFileEvent;
        event EventHandler<TransferEventArgs> CheckInProgressEvent;
        /// <summary>
        /// Updated files, removed files, removed folders and added files each have both a single
        /// and a Batch event, while added and updated folders have only the single one. Listeners
        /// that track the hierarchy need to handle both forms.
        /// </summary>
        event EventHandler<BatchUpdatedProjectFileEventArgs> BatchUpdatedProjectFileEvent;
        event EventHandler<BatchRemovedFolderFromHierarchyEventArgs> BatchRemovedFolderFromHierarchyEvent;
        event EventHandler<BatchRemovedFileFromHierarchyEventArgs> BatchRemovedFileFromHierarchyEvent;
        event EventHandler<BatchAddedFileToHierarchyEventArgs> BatchAddedFileToHierarchyEvent;
        event EventHandler<AddedFolderToHierarchyEventArgs> AddedFolderToHierarchyEvent;
        event EventHandler<AddedFileToHierarchyEventArgs> AddedFileToHierarchyEvent;


        // ==== Properties ====

        string Email { get; }

        /// <summary>
        /// Settable, so the pending-change service can be attached or swapped after the context
        /// already exists.
        /// </summary>
        IPendingChangesService PendingChangesService { get; set; }


        // ==== Methods ====

        void UpdateProjectFolderInfo(IStudioProjectFolder pProjectFolder);

        void UpdateProjectFileInfo(IStudioProjectFile pProjectFile);

        void UndoCheckOut(IStudioProjectFile pProjectFile);

        /// <summary>
        /// Sync state can be toggled for a whole folder or for one file through these two
        /// overloads.
        /// </summary>
        void ToggleSyncState(IStudioProjectFolder target);

        void ToggleSyncState(IStudioProjectFile target);

        void StopDetectingConflicts();

        void StartDetectingConflicts();

        void SaveChangesAndLeaveAbruptly();

        void Open(IStudioProjectFile projectFile);

        void Join();

        void FinalizeProjectSessionFile(IStudioProjectFile projectFile);

        void EditOffline(IStudioProjectFile targetFile);

        void DownloadProjectFileTo(string downloadTargetPath, IStudioProjectFile pProjectFile);

        void DownloadProjectFileRevisionTo(string downloadTargetPath, IProjectFileRevision pRevision);

        void RestoreRevision(IProjectFileRevision pRevision);

        void DiscardChanges(IStudioProjectFile targetFile);

        void CopyInvitation();

        void Close(IStudioProjectFile targetFile, Document pDocument);

        void CheckoutFileToSession(IStudioProjectFile pProjectFile, string pSessionID);

        /// <summary>
        /// pCRCOverride is an int, the same type that GetCRCFromPendingChangeFor returns and
        /// IProjectFileToken.GetCRC computes.
        /// </summary>
        void CheckOut(IStudioProjectFile pProjectFile, int pCRCOverride);

        void CheckIn(IStudioProjectFile pProjectFile, string pComment);

        void QueueForSessionFinalization(IStudioProjectFile pProjectFile);

        void FlushSessionFinalizationQueue();

        /// <summary>
        /// Detection reports only a bool. CreateMissingPendingChangeFor takes the same file, and
        /// DetectedMissingPendingChangeEvent carries the matching notification.
        /// </summary>
        bool DetectMissingPendingChangeFor(IStudioProjectFile pProjectFile);

        void CreateMissingPendingChangeFor(IStudioProjectFile pProjectFile);

        /// <summary>
        /// Creates a session and joins it.
        /// </summary>
        /// <param name="pSessionName">Name of the Session</param>
        /// <returns>Session ID</returns>
        string CreateSessionAndJoin(string pSessionName);

        int GetCRCFromPendingChangeFor(IStudioProjectFile targetFile);

        /// <summary>
        /// Unlike the service method of the same name, this takes no project ID and returns a bool
        /// instead of nothing.
        /// </summary>
        bool UpdateUserAccess(string pUserEmail, int pStatus);

        bool UpdateStatistics();
        bool UpdateProjectSettings();
        bool UpdateProjectInfo();
        /// <summary>
        /// Takes the same Dictionary&lt;OrganizationUnit, object&gt; shape that
        /// GetProjectPermissions returns, so permissions read there can be edited and passed back.
        /// </summary>
        bool UpdatePermissions(Dictionary<OrganizationUnit, object> pPermissions);
        bool SendProjectInvite(string pInviteeEmail, string pMessage);
        bool RenameProject(string pNewName);
        bool RenameFolder(IStudioProjectFolder pFolder, string pName);
        bool RenameFile(IStudioProjectFile pFile, string pName);
        /// <summary>
        /// A call that passes only the folder gets showByForce true and recursive false, so
        /// recursion must be requested explicitly.
        /// </summary>
        bool RefreshFolderContents(IStudioProjectFolder target, bool showByForce = true, bool recursive = false);
        /// <summary>
        /// The move and copy calls name the source by name and ID instead of by a file or folder
        /// object, unlike the rename and delete calls.
        /// </summary>
        bool MoveFolderToFolder(string pFromFolderName, int pFromFolderID, int pToFolderID);
        bool MoveFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID);
        bool Leave();

        bool IsOpen(IStudioProjectFile targetFile);
        bool IsFeatureSupported(Feature feature);

        bool HasRogueEdit(IStudioProjectFile targetFile);
        bool HasPendingChange(IStudioProjectFile targetFile);
        bool HasConflictFor(IStudioProjectFile targetFile);
        bool HasCompliantEditFor(IStudioProjectFile targetFile);

        bool DetectConflictFor(IStudioProjectFile targetFile);
        bool DeleteFolder(IStudioProjectFolder pFolder);
        bool DeleteFile(IStudioProjectFile pProjectFile);
        bool CopyFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID);
        IStudioProjectFolder LoadProjectFolderByPath(string pProjectPartialPath);
        IStudioProjectFolder LoadProjectFolderByID(int projectFolderID);        
        IStudioProjectFolder AddFolderToFolder(string newFolderName, IStudioProjectFolder parent);

        List<SessionDTO> GetSessions();
        List<StudioSessionRestrictedAttendee> GetRestrictedUsers();
        List<OrganizationUnit> GetProjectOrganization();

        IStudioProjectFile LoadProjectFileByPath(String path);
        IStudioProjectFile LoadProjectFileByID(int projectFileID);
        IStudioProjectFile AddFileToFolder(string sourcePath, string fileName, IStudioProjectFolder folder);

        IEnumerable<IProjectFileRevision> GetProjectItemHistoryByID(IStudioProjectFile targetFile);

        Dictionary<OrganizationUnit, object> GetProjectPermissions();
        Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships();

        DMSStudioProjectDocument GetOpenDocumentFor(IStudioProjectFile targetFile, Framework.DocComponents.AStudioProjectDocComponent.DocType docType);

        DMSStudioProjectDocument GetOpenDocumentFor(IStudioProjectFile targetFile, AStudioProjectDocComponent.DocType docType, DradeZa.Documents documents);

        /// <summary>
        /// Only the folder ID is passed here, whereas the service call of the same name also needs
        /// the project's public ID.
        /// </summary>
        MirilixCollaborationResponse GetAllProjectItems(int targetFolderID);

        IStudioProjectFileSystem GetFileSystem();
    }
}
