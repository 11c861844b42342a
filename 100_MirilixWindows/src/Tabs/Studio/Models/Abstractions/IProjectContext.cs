/*
 * Defines the project-level contract of the studio tab, plus extension helpers that let callers
 * pass tree nodes or studio-client files where the tab's own IProjectFile is expected. The
 * interface combines the project, path-provider and item-store contracts into one type. It adds
 * Action<T> events for file, folder, session and transfer changes, and the operations on files,
 * folders, sessions and permissions. Every extension resolves its argument to an IProjectFile
 * through FileFor, then forwards to the interface member of the same name. FileFor first asks the
 * context's item store by ID and loads by ID only on a miss. GetCRC picks a token's checksum from
 * the pending change, the temp copy or the project copy.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using IPendingChangesService = Mirilix.Windows.Tabs.Studio.Services.Abstractions.IPendingChangesService;
    using SessionDTO = Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO;
    using UpdatedProjectEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectEventArgs;
    using UndoCheckOutFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UndoCheckOutFileEventArgs;
    using SentFileToSessionEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.SentFileToSessionEventArgs;
    using RenamedFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RenamedFileEventArgs;
    using RemovedFileFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RemovedFileFromHierarchyEventArgs;
    using ProjectFileOpenedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileOpenedEventArgs;
    using ProjectFileClosedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileClosedEventArgs;
    using FinalizeProjectSessionFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.FinalizeProjectSessionFileEventArgs;
    using DownloadEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.DownloadEventArgs;
    using UploadEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UploadEventArgs;
    using CheckInEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs;
    using RestrictedUser = Mirilix.Windows.Tabs.Studio.Models.RestrictedUser;
    using OrganizationUnit = Mirilix.Studio.Client.OrganizationUnit;
    using UpdatedProjectFolderEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectFolderEventArgs;
    using UpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectFileEventArgs;
    using RenamedFolderEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RenamedFolderEventArgs;
    using RemovedFolderFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RemovedFolderFromHierarchyEventArgs;
    using ProjectLeftEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectLeftEventArgs;
    using ProjectJoinedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectJoinedEventArgs;
    using ProjectFileClosingEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileClosingEventArgs;
    using EditOfflineRequestedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.EditOfflineRequestedEventArgs;
    using DiscardChangesRequestedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.DiscardChangesRequestedEventArgs;
    using CheckedOutFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckedOutFileEventArgs;
    using CheckedInFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckedInFileEventArgs;
    using BatchUpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchUpdatedProjectFileEventArgs;
    using BatchRemovedFolderFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchRemovedFolderFromHierarchyEventArgs;
    using BatchRemovedFileFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchRemovedFileFromHierarchyEventArgs;
    using BatchAddedFileToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchAddedFileToHierarchyEventArgs;
    using AddedFolderToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.AddedFolderToHierarchyEventArgs;
    using AddedFileToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.AddedFileToHierarchyEventArgs;
    using Mirilix.Framework.DocComponents;
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Data.ResponseObjects;
    using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
    using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Mirilix.Windows.Tabs.Studio.Projects.DMS;
    using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;

    /// <summary>
    /// Two interfaces named IProjectContext meet here: this one and the studio client's, which is
    /// always written fully qualified. Everywhere else in this file the bare name means this
    /// interface, so the extensions below extend it and can reach FindFileByID, GetURIFor and the
    /// copy-path getters through its bases.
    /// </summary>
    public interface IProjectContext : IModel, IProject, IProjectPathProvider, IProjectItemRepository, Mirilix.Studio.Client.IProjectContext
    {
        event Action<UploadEventArgs> UploadProgressEvent;

        event Action<UpdatedProjectFolderEventArgs> UpdatedProjectFolderEvent;

        event Action<UpdatedProjectFileEventArgs> UpdatedProjectFileEvent;

        event Action<UpdatedProjectEventArgs> UpdatedProjectEvent;

        event Action<UndoCheckOutFileEventArgs> UndoCheckOutFileEvent;

        event Action<SentFileToSessionEventArgs> SentFileToSessionEvent;

        event Action<RenamedFolderEventArgs> RenamedFolderEvent;

        event Action<RenamedFileEventArgs> RenamedFileEvent;

        event Action<RemovedFolderFromHierarchyEventArgs> RemovedFolderFromHierarchyEvent;

        event Action<RemovedFileFromHierarchyEventArgs> RemovedFileFromHierarchyEvent;

        event Action<ProjectLeftEventArgs> ProjectLeftEvent;

        event Action<ProjectJoinedEventArgs> ProjectJoinedEvent;

        event Action<ProjectFileOpenedEventArgs> ProjectFileOpenedEvent;

        /// <summary>
        /// Closing and Closed are separate events with their own argument types, so a handler on
        /// one is not called for the other.
        /// </summary>
        event Action<ProjectFileClosingEventArgs> ProjectFileClosingEvent;

        event Action<ProjectFileClosedEventArgs> ProjectFileClosedEvent;

        event Action<FinalizeProjectSessionFileEventArgs> FinalizeProjectSessionFileEvent;

        event Action<EditOfflineRequestedEventArgs> EditOfflineRequestedEvent;

        event Action<DownloadEventArgs> DownloadProgressEvent;

        event Action<DiscardChangesRequestedEventArgs> DiscardChangesRequestedEvent;

        event Action<CheckedOutFileEventArgs> CheckedOutFileEvent;

        event Action<CheckedInFileEventArgs> CheckedInFileEvent;

        event Action<CheckInEventArgs> CheckInProgressEvent;

        /// <summary>
        /// Each batch event sits beside a single-item event for the same kind of change: updated
        /// file, removed folder, removed file and added file. They are separate delegates, so a
        /// listener on one form hears nothing raised on the other.
        /// </summary>
        event Action<BatchUpdatedProjectFileEventArgs> BatchUpdatedProjectFileEvent;

        event Action<BatchRemovedFolderFromHierarchyEventArgs> BatchRemovedFolderFromHierarchyEvent;

        event Action<BatchRemovedFileFromHierarchyEventArgs> BatchRemovedFileFromHierarchyEvent;

        event Action<BatchAddedFileToHierarchyEventArgs> BatchAddedFileToHierarchyEvent;

        event Action<AddedFolderToHierarchyEventArgs> AddedFolderToHierarchyEvent;

        event Action<AddedFileToHierarchyEventArgs> AddedFileToHierarchyEvent;

        string UserPassword { get; }

        string Email { get; }

        /// <summary>
        /// Has a setter, so the pending-change service can be assigned or swapped after the context
        /// exists. HasPendingChange and GetCRCFromPendingChangeFor are declared on the context
        /// itself rather than reached through this property.
        /// </summary>
        IPendingChangesService PendingChangesService { get; set; }

        void UpdateProjectFolderInfo(IProjectFolder pProjectFolder);

        void UpdateProjectFileInfo(IProjectFile pProjectFile);

        void UndoCheckOut(IProjectFile pProjectFile);

        /// <summary>
        /// The two overloads split folders from files. The context is itself an
        /// IProjectItemRepository, the type that IProjectItem.ToggleSyncState, ComputeSyncState and
        /// ClearSyncState take.
        /// </summary>
        void ToggleSyncState(IProjectFolder target);

        void ToggleSyncState(IProjectFile target);

        void StopDetectingConflicts();

        void StartDetectingConflicts();

        void SaveChangesAndLeaveAbruptly();

        void Open(IProjectFile projectFile);

        void Join();

        void FinalizeProjectSessionFile(IProjectFile projectFile);

        void EditOffline(IProjectFile targetFile);

        void DownloadProjectFileTo(string downloadTargetPath, IProjectFile pProjectFile);

        void DownloadProjectFileRevisionTo(string downloadTargetPath, IProjectFileRevision pRevision);

        void RestoreRevision(IProjectFileRevision pRevision);

        void DiscardChanges(IProjectFile targetFile);

        void CopyInvitation();

        /// <summary>
        /// Takes the DradeZa.Document alongside the project file. No node or studio-file wrapper
        /// exists for Close, so callers need an IProjectFile here.
        /// </summary>
        void Close(IProjectFile targetFile, DradeZa.Document pDocument);

        void CheckoutFileToSession(IProjectFile pProjectFile, string pSessionID);

        /// <summary>
        /// pCRCOverride is an int, the same type that GetCRC and GetCRCFromPendingChangeFor return;
        /// the node extension passes it through untouched.
        /// </summary>
        void CheckOut(IProjectFile pProjectFile, int pCRCOverride);

        void CheckIn(IProjectFile pProjectFile, string pComment);

        /// <summary>
        /// Pairs with FlushSessionFinalizationQueue. A studio-file extension wraps only this queue
        /// step, so the flush is called on the context directly.
        /// </summary>
        void QueueForSessionFinalization(IProjectFile pProjectFile);

        void FlushSessionFinalizationQueue();

        /// <summary>
        /// Returns a string, unlike IStudioClient.CreateSessionAndJoin, which returns an int and
        /// takes more settings.
        /// </summary>
        string CreateSessionAndJoin(string pSessionName);

        /// <summary>
        /// GetCRC calls this only after HasPendingChange has returned true for the same file.
        /// </summary>
        int GetCRCFromPendingChangeFor(IProjectFile targetFile);

        bool UpdateUserAccess(string pUserEmail, int pStatus);

        bool UpdateStatistics();

        bool UpdateProjectSettings();

        bool UpdateProjectInfo();

        bool UpdatePermissions(Dictionary<OrganizationUnit, object> pPermissions);

        bool SendProjectInvite(string pInviteeEmail, string pMessage);

        bool RenameProject(string pNewName);

        bool RenameFolder(IProjectFolder pFolder, string pName);

        bool RenameFile(IProjectFile pFile, string pName);

        /// <summary>
        /// A call that passes only the folder uses showByForce true and recursive false, while
        /// LoadProjectFolderByID defaults showByForce to false.
        /// </summary>
        bool RefreshFolderContents(IProjectFolder target, bool showByForce = true, bool recursive = false);

        /// <summary>
        /// The move and copy operations name their source by both name and ID and their target by
        /// folder ID only. The rename and delete operations take the item objects instead.
        /// </summary>
        bool MoveFolderToFolder(string pFromFolderName, int pFromFolderID, int pToFolderID);

        bool MoveFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID);

        bool Leave();

        /// <summary>
        /// The context answers IsOpen per file, although IProjectFile also has its own IsOpen
        /// property; the studio-file extension routes to this method.
        /// </summary>
        bool IsOpen(IProjectFile targetFile);

        bool IsFeatureSupported(Feature feature);

        bool HasRogueEdit(IProjectFile targetFile);

        bool HasPendingChange(IProjectFile targetFile);

        bool HasConflictFor(IProjectFile targetFile);

        bool HasCompliantEditFor(IProjectFile targetFile);

        bool DetectConflictFor(IProjectFile targetFile);

        bool DeleteFolder(IProjectFolder pFolder);

        bool DeleteFile(IProjectFile pProjectFile);

        bool CopyFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID);

        IProjectFolder LoadProjectFolderByPath(string path);

        IProjectFolder LoadProjectFolderByID(int projectFolderID, bool showByForce = false);

        IProjectFolder AddFolderToFolder(string newFolderName, IProjectFolder parent);

        List<SessionDTO> GetSessions();

        List<RestrictedUser> GetRestrictedUsers();

        List<OrganizationUnit> GetProjectOrganization();

        IProjectFile LoadProjectFileByPath(string path);

        /// <summary>
        /// FileFor falls back to this when FindFileByID returns null, so a file missing from the
        /// item store is fetched by the same ID.
        /// </summary>
        IProjectFile LoadProjectFileByID(int projectFileID);

        IProjectFile AddFileToFolder(string sourcePath, string fileName, IProjectFolder folder);

        IEnumerable<IProjectFileRevision> GetProjectItemHistoryByID(IProjectFile targetFile);

        Dictionary<OrganizationUnit, object> GetProjectPermissions();

        Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships();

        DMSStudioProjectDocument GetOpenDocumentFor(IProjectFile targetFile, AStudioProjectDocComponent.DocType docType);

        MirilixCollaborationResponse GetAllProjectItems(int targetFolderID);
    }

    /// <summary>
    /// The project context's file steps for a node of the project tree: the node stands for the
    /// context's file with the same ID (from the item tree, else loaded from the server).
    /// </summary>
    public static class ProjectContextFileNodeExtensions
    {
        /// <summary>
        /// Example: if the item store already holds a node with Id 42, that stored file is returned
        /// and LoadProjectFileByID is not called. If the store returns null, the load result is
        /// returned as is, even null, and every wrapper below hands it on.
        /// </summary>
        public static IProjectFile FileFor(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            return pProjectContext.FindFileByID(pNode.Id) ?? pProjectContext.LoadProjectFileByID(pNode.Id);
        }

        /// <summary>
        /// Each wrapper below resolves its node with FileFor and forwards to the interface member
        /// of the same name. C# binds an applicable instance method before any extension, so these
        /// run only when the argument is typed as a node.
        /// </summary>
        public static void UpdateProjectFileInfo(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            pProjectContext.UpdateProjectFileInfo(pProjectContext.FileFor(pNode));
        }

        public static void UndoCheckOut(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            pProjectContext.UndoCheckOut(pProjectContext.FileFor(pNode));
        }

        public static void Open(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            pProjectContext.Open(pProjectContext.FileFor(pNode));
        }

        public static void DownloadProjectFileTo(this IProjectContext pProjectContext, string downloadTargetPath, IProjectFileNode pNode)
        {
            pProjectContext.DownloadProjectFileTo(downloadTargetPath, pProjectContext.FileFor(pNode));
        }

        public static void CheckOut(this IProjectContext pProjectContext, IProjectFileNode pNode, int pCRCOverride)
        {
            pProjectContext.CheckOut(pProjectContext.FileFor(pNode), pCRCOverride);
        }

        public static bool HasPendingChange(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            return pProjectContext.HasPendingChange(pProjectContext.FileFor(pNode));
        }

        public static string GetActiveCopyPathFor(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            return pProjectContext.GetActiveCopyPathFor(pProjectContext.FileFor(pNode));
        }

        public static string GetWorkingCopyPathFor(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            return pProjectContext.GetWorkingCopyPathFor(pProjectContext.FileFor(pNode));
        }

        public static string GetProjectCopyPathFor(this IProjectContext pProjectContext, IProjectFileNode pNode)
        {
            return pProjectContext.GetProjectCopyPathFor(pProjectContext.FileFor(pNode));
        }

        /// <summary>
        /// A project file of the studio client stands for the context's file with its ID.
        /// </summary>
        public static IProjectFile FileFor(this IProjectContext pProjectContext, IStudioProjectFile pStudioFile)
        {
            return pProjectContext.FindFileByID(pStudioFile.ID) ?? pProjectContext.LoadProjectFileByID(pStudioFile.ID);
        }

        /// <summary>
        /// IProjectFile derives from IStudioProjectFile, so a file whose static type is
        /// IStudioProjectFile lands here. It is then replaced by the context's own file with that
        /// ID, which can be a different object from the one passed.
        /// </summary>
        public static void UpdateProjectFileInfo(this IProjectContext pProjectContext, IStudioProjectFile pStudioFile)
        {
            pProjectContext.UpdateProjectFileInfo(pProjectContext.FileFor(pStudioFile));
        }

        public static void QueueForSessionFinalization(this IProjectContext pProjectContext, IStudioProjectFile pStudioFile)
        {
            pProjectContext.QueueForSessionFinalization(pProjectContext.FileFor(pStudioFile));
        }

        public static bool IsOpen(this IProjectContext pProjectContext, IStudioProjectFile pStudioFile)
        {
            return pProjectContext.IsOpen(pProjectContext.FileFor(pStudioFile));
        }

        public static string GetURIFor(this IProjectContext pProjectContext, IStudioProjectFile pStudioFile)
        {
            return pProjectContext.GetURIFor(pProjectContext.FileFor(pStudioFile));
        }

        /// <summary>
        /// The CRC comes from the first source that applies: the pending change, then the token's
        /// temp copy, then the project copy.
        /// </summary>
        public static int GetCRC(this Mirilix.Studio.Client.IProjectFileToken pToken, IProjectContext pProjectContext)
        {
            // Resolves the token's file through a FileFor overload, so the checks below use the
            // context's file with that ID.
            var projectFile = pProjectContext.FileFor(pToken.ProjectFile);

            // Returning early keeps the order strict: when there is a pending change, neither the
            // temp file nor the project copy is read, whatever UpdateRequired says.
            if (pProjectContext.HasPendingChange(projectFile))
            {
                return pProjectContext.GetCRCFromPendingChangeFor(projectFile);
            }

            // Example: no pending change and UpdateRequired true gives the CRC of TempFilePath.
            // With UpdateRequired false the code falls through to the project copy.
            if (pToken.UpdateRequired)
            {
                return Mirilix.Core.Utilities.IO.CRC32.CalculateCRC(pToken.TempFilePath);
            }

            // The project copy path comes from the context's IProjectPathProvider base.
            return Mirilix.Core.Utilities.IO.CRC32.CalculateCRC(pProjectContext.GetProjectCopyPathFor(projectFile));
        }
    }
}
