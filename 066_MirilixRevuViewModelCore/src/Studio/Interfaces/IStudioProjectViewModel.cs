namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using Mirilix.Core.Utilities.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
    using Mirilix.Studio.API.Model;
    using Mirilix.Studio.Client.SDK.Sessions;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Studio.Client.SDK.Drawings;
    using Mirilix.Studio.Services.FilingCabinet;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the view model of a studio project.
    /// </summary>
    public interface IStudioProjectViewModel
    {
        #region Project Info

        /// <summary>
        /// Event notifies subscribers that a file has been added.
        /// </summary>
        event Action<IProjectFileNode, bool> FileAdded;

        /// <summary>
        /// Event notifies subscribers that a folder has been added.
        /// </summary>
        event Action<IProjectFolderNode, bool> FolderAdded;

        /// <summary>
        /// Event notifies subscribers that a file has been updated.
        /// </summary>
        event Action<IProjectFileNode> FileUpdated;

        /// <summary>
        /// Event notifies subscribers that a file has been deleted.
        /// </summary>
        event Action<IProjectFileNode> FileDeleted;

        /// <summary>
        /// Event notifies subscribers that a folder has been deleted.
        /// </summary>
        event Action<IStudioProjectFolder> FolderDeleted;

        /// <summary>
        /// An event that fires when the name of the project has changed.
        /// </summary>
        event EventHandler NameChanged;

        /// <summary>
        /// Event notifies subscribers that the project has been refreshed.
        /// </summary>
        event EventHandler RefreshExecuted;

        /// <summary>
        /// Event notifies subscribers that an activity has started.
        /// </summary>
        event EventHandler<ActivityEventArgs> ActivityStarted;

        /// <summary>
        /// Event notifies subscribers that an activity has ended.
        /// </summary>
        event EventHandler<ActivityEventArgs> ActivityEnded;

        /// <summary>
        /// Gets the analytics service object
        /// </summary>
        IAnalytics Analytics
        {
            get;
        }

        /// <summary>
        /// Gets the analytics data object, which contains info about the current project
        /// </summary>
        IProjectAnalyticsData AnalyticsData
        {
            get;
        }

        /// <summary>
        /// Gets the current studio project the viewmodel represents
        /// </summary>
        IStudioProject Project
        {
            get;
        }

        /// <summary>
        /// Gets the file tree for the project
        /// </summary>
        IProjectFileTree FileTree
        {
            get;
        }

        /// <summary>
        /// Gets the list holding the pending changes
        /// </summary>
        ObservableCollection<IProjectFileNode> PendingChanges
        {
            get;
        }

        /// <summary>
        /// Gets the activity viewmodel, which deals with recent project activity
        /// </summary>
        IProjectActivityViewModel Activity
        {
            get;
        }

        #endregion

        #region Project File Services:

        /// <summary>
        /// Gets the remote file path.
        /// </summary>
        /// <param name="pFileNode">The file node.</param>
        /// <returns>The remote file path.</returns>
        string GetRemoteFilePath(IProjectFileNode pFileNode);

        /// <summary>
        /// Expands the given folder node. The flag is passed through as pKeepCollapesedInUI.
        /// </summary>
        void ExpandFolderAndUpdateUI(IProjectFolderNode pFolderNode, bool pKeepCollapesedInUI);

        /// <summary>
        /// Updates the conflict state.
        /// </summary>
        /// <param name="pFileNode">The file node.</param>
        /// <param name="pReloadDoc">if set to <c>true</c> [reload document].</param>
        /// <returns>Task</returns>
        Task UpdateConflictState(IProjectFileNode pFileNode, bool pReloadDoc);

        /// <summary>
        /// Refreshes the item removed.
        /// </summary>
        /// <param name="pItemRemoved">The item removed.</param>
        /// <returns>Task</returns>
        Task RefreshItemRemoved(IProjectItemNode pItemRemoved);

        /// <summary>
        /// Refreshes the file added.
        /// </summary>
        /// <param name="pFileAdded">The file added.</param>
        /// <returns>Task</returns>
        Task RefreshFileAdded(IStudioProjectFile pFileAdded);

        /// <summary>
        /// Refreshes the folder added.
        /// </summary>
        /// <param name="pFolderAdded">The folder added.</param>
        /// <returns>Task</returns>
        Task RefreshFolderAdded(IStudioProjectFolder pFolderAdded);

        /// <summary>
        /// Project copy ready determines if a copy is ready for download.
        /// </summary>
        /// <param name="pFileNode">The file node.</param>
        /// <returns>Task</returns>
        Task<bool> ProjectCopyReady(IProjectFileNode pFileNode);

        /// <summary>
        /// Folder counterpart of GetRemoteFilePath.
        /// </summary>
        string GetRemoteFolderPath(IProjectFolderNode pFolderNode);

        /// <summary>
        /// Takes a list so a multi-selection can be opened in one call, like the other list-based
        /// actions below.
        /// </summary>
        Task OpenProjectFileFromOutside(IList<IProjectItemNode> pList);

        /// <summary>
        /// Each Can* method guards the action of the same name. Callers check it before invoking
        /// the action, since the action takes the same list or node.
        /// </summary>
        bool CanOpen(IList<IProjectItemNode> pList);

        bool CanCheckout(IList<IProjectItemNode> pList);

        Task Checkout(IList<IProjectItemNode> pList);

        bool CanCheckIn(IList<IProjectItemNode> pList);

        Task CheckIn(IList<IProjectItemNode> pList);

        /// <summary>
        /// This parameterless overload sits beside CanPaste(IProjectFolderNode) further down. The
        /// two are separate checks and do not stand in for each other.
        /// </summary>
        bool CanPaste();

        bool CanShowProperties(IProjectItemNode pNode);

        void ShowProperties(IProjectItemNode pNode);

        bool CanUploadFiles(IProjectFolderNode pParentFolderNode);

        /// <summary>
        /// The synchronous overload gets only the target folder. The async overload below is given
        /// the file paths directly.
        /// </summary>
        void UploadFiles(IProjectFolderNode pParentFolderNode);

        Task UploadFiles(IProjectFolderNode pParent, IEnumerable<string> pPaths);

        bool CanAddNewFolder(IProjectFolderNode pParentFolder);

        void AddNewFolder(IProjectFolderNode pParentFolder);

        bool CanUploadFolder(IProjectFolderNode pParentFolder);

        void UploadFolder(IProjectFolderNode pParentFolder);

        bool CanShowRevisionHistory(IProjectItemNode pNode);

        void ShowRevisionHistory(IProjectItemNode pNode);

        bool CanShareLink(IProjectItemNode pNode);

        void ShareLink(IProjectItemNode pNode);

        bool CanAddFilesToNewSession(IList<IProjectItemNode> pList);

        bool CanAddFilesToExistingSession(IList<IProjectItemNode> pList);

        bool CanJoinSession(IList<IProjectItemNode> pList);

        /// <summary>
        /// Session actions are async, while their Can* guards are synchronous. Await the returned
        /// Task before acting on the result.
        /// </summary>
        Task AddFilesToNewSession(IList<IProjectItemNode> pList);

        /// <summary>
        /// The session is passed as a ProjectSessionsResponseDto, the same type
        /// GetSessionResponseDto returns.
        /// </summary>
        Task AddFilesToExistingSession(IList<IProjectItemNode> pList, ProjectSessionsResponseDto pSessionDto);

        Task JoinFileSession(IList<IProjectItemNode> pList);

        bool CanRenameItem(IProjectItemNode pNode);

        void RenameItem(IProjectItemNode pNode);

        bool CanDelete(IList<IProjectItemNode> pList);

        void Delete(IList<IProjectItemNode> pList);

        bool CanDownloadCopy(IProjectItemNode pNode);

        void DownloadCopy(IProjectItemNode pNode);

        bool CanUndoCheckout(IList<IProjectItemNode> pList);

        Task UndoCheckout(IList<IProjectItemNode> pList);

        bool CanRevokeCheckout(IList<IProjectItemNode> pList);

        Task RevokeCheckout(IList<IProjectItemNode> pList);

        bool CanShowCheckoutReview(IProjectFolderNode pNode);

        void ShowCheckoutReview(IProjectFolderNode pNode);

        bool CanRevertChanges(IProjectItemNode pNode);

        Task RevertChanges(IProjectItemNode pNode);

        bool CanReplaceFile(IProjectItemNode pItem);

        void ReplaceFile(IProjectItemNode pItem);

        bool CanUpdateServerCopy(IProjectItemNode pItem);

        Task UpdateServerCopy(IProjectItemNode pItem);

        bool CanOpenProjectCopy(IList<IProjectItemNode> pList);

        Task OpenProjectCopy(IList<IProjectItemNode> pList);

        bool CanCut(IList<IProjectItemNode> pList);

        void Cut(IList<IProjectItemNode> pList);

        bool CanCopy(IList<IProjectItemNode> pList);

        void Copy(IList<IProjectItemNode> pList);

        bool CanPaste(IProjectFolderNode pNode);

        void Paste(IProjectFolderNode pNode);

        bool CanEditOffline(IProjectItemNode pNode);

        /// <summary>
        /// pShowDialog is an explicit argument with no default, so every caller chooses it.
        /// </summary>
        void EditOffline(IProjectItemNode pNode, bool pShowDialog);

        bool CanDiscardChanges(IList<IProjectItemNode> pList);

        void DiscardChanges(IList<IProjectItemNode> pList);

        bool CanSaveAs(IList<IProjectItemNode> pList);

        void SaveAs(IList<IProjectItemNode> pList);

        SelectProjectFileNodesEventArgs SelectProjectDocumentsToDrawings();

        /// <summary>
        /// True while the project allows documents to be added to drawings.
        /// </summary>
        bool IsDocumentsToDrawingsEnabled { get; }

        /// <summary>
        /// True when the project is online and every item is a PDF document.
        /// </summary>
        bool CanAddDocumentsToDrawings(IList<IProjectItemNode> pList);

        /// <summary>
        /// Shows the add-to-drawings dialog over the given documents (or asks for them when the list
        /// is null) and sends the confirmed ones to the project's drawings.
        /// </summary>
        Task AddDocumentsToDrawings(IList<IProjectItemNode> pList);

        /// <summary>
        /// True when the sheet can be opened now: it is in the drawing cache or the project is
        /// online to download it.
        /// </summary>
        bool CanOpenSheets(IDrawingItemViewModel pDrawing);

        /// <summary>
        /// True when there is at least one sheet and every one can be opened now.
        /// </summary>
        bool CanOpenSheets(IEnumerable<IDrawingItemViewModel> pDrawings);

        /// <summary>
        /// Opens the sheet version as a document, or brings it forward when it is open already;
        /// the navigation manager gives the sheets before and after it.
        /// </summary>
        Task OpenSheet(DrawingSheetVersionInfo pSheet, IDrawingNavigationManager pNavigationManager);

        /// <summary>
        /// Opens the PDF that a drawings export wrote.
        /// </summary>
        void OpenDrawingExportResult(DrawingExportResponse pResult);

        /// <summary>
        /// Async, so callers can await the handling of a dropped connection before going on.
        /// </summary>
        Task LostConnection();

        /// <summary>
        /// Takes a Func&lt;Task&gt; rather than a Task. The work does not start until the delegate
        /// is invoked, so it can run after going online.
        /// </summary>
        Task GoOnlineAndExecute(Func<Task> pOnlineAction);

        /// <summary>
        /// Tab counting is split into two calls. Keep every increment matched by one decrement, or
        /// the count drifts.
        /// </summary>
        void IncrementTabCount();

        void DecrementTabCount();

        List<ProjectSessionsResponseDto> GetSessionResponseDto();

        /// <summary>
        /// Same signature as IPdfPreviewer.Enqueue. The token lets a caller abandon a preview it no
        /// longer needs.
        /// </summary>
        Task<byte[]> GetPreview(string pLocalFileName, CancellationToken pCancelToken);

        /// <summary>
        /// Exposed as ICommand for WPF bindings. A bound control is enabled according to the
        /// command's CanExecute.
        /// </summary>
        ICommand CheckoutFileCommand
        {
            get;
        }

        ICommand CheckinFileCommand
        {
            get;
        }

        ICommand UndoCheckoutFileCommand
        {
            get;
        }

        ICommand PresentReplaceFileDialogCommand
        {
            get;
        }

        ICommand RevertChangesCommand
        {
            get;
        }

        ICommand UpdateServerCopyCommand
        {
            get;
        }

        ICommand LaunchSettingsCommand
        {
            get;
        }

        ICommand SyncProjectFilesCommand
        {
            get;
        }

        ICommand SetSyncIncludeCommand
        {
            get;
        }

        ICommand RefreshProjectCommand
        {
            get;
        }

        ICommand InviteAttendeesCommand
        {
            get;
        }

        ICommand PresentAvailableSessionsDialogCommand
        {
            get;
        }

        ICommand RetryUploadFilesCommand
        {
            get;
        }

        ICommand PresentPermissionDeniedDialogCommand
        {
            get;
        }

        #endregion Project File Services

        #region Dashboard:

        /// <summary>
        /// Items bound to WPF elements must be changed on the dispatcher thread. Wrap such changes
        /// from async work in this call.
        /// </summary>
        void RunOnMainThread(Action pAction);

        /// <summary>
        /// pForceClose has a default value, which C# compiles into each caller. Changing the
        /// default needs those callers rebuilt.
        /// </summary>
        void CloseDocumentsWithDashboard(bool pPromptToClose, bool pForceClose = false);

        void OpenWebPage(string pUrl);

        void OpenCloudSearch(string pTerm);

        bool CanCloudSearch();

        void OpenWebPageInExternalBrowser(string pUrl);

        /// <summary>
        /// Activation and deactivation are separate calls. Pair them when the dashboard gains and
        /// loses focus.
        /// </summary>
        void SetDashboardActivated();

        void SetDashboardDeactivated();

        #endregion Dashboard
    }
}
