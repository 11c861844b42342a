using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Threading;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// ViewModel for a StudioProject.
    /// </summary>
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Weak event manager for triggering relay commands.
        /// </summary>
        protected readonly WeakEventManager _eventManager = new WeakEventManager();

        /// <summary>
        /// Event occurs when a file is added to project
        /// </summary>
        public event Action<IProjectFileNode, bool> FileAdded;

        /// <summary>
        /// Event occurs when a file is deleted from project
        /// </summary>
        public event Action<IProjectFileNode> FileDeleted;

        /// <summary>
        /// Event occurs when a folder is deleted from project
        /// </summary>
        public event Action<IStudioProjectFolder> FolderDeleted;

        /// <summary>
        /// Event occurs when a folder is added to a project
        /// </summary>
        public event Action<IProjectFolderNode, bool> FolderAdded;

        /// <summary>
        /// Event occurs when items have been pasted into a folder
        /// </summary>
        public event Action<IProjectFolderNode, bool> ItemsPastedToFolder;

        /// <summary>
        /// Event occurs when a folder needs to be expanded
        /// </summary>
        public event Action<int, bool> ExpandFolder;

        /// <summary>
        /// Event raised when a project file is updated
        /// </summary>
        public event Action<IProjectFileNode> FileUpdated;

        /// <summary>
        /// Event raised when the project name is changed
        /// </summary>
        public event EventHandler NameChanged
        {
            // Handlers go through the weak event manager, keyed by event name, so subscribers are
            // not kept alive by this view model.
            add => _eventManager.Subscribe<EventArgs>(nameof(NameChanged), value);
            remove => _eventManager.Unsubscribe<EventArgs>(nameof(NameChanged), value);
        }

        /// <summary>
        /// Event raised when a refresh is executed.
        /// </summary>
        public event EventHandler RefreshExecuted
        {
            add => _eventManager.Subscribe<EventArgs>(nameof(RefreshExecuted), value);
            remove => _eventManager.Unsubscribe<EventArgs>(nameof(RefreshExecuted), value);
        }

        /// <summary>
        /// Event raised when a project activity starts that will block the user's input.
        /// </summary>
        public event EventHandler<ActivityEventArgs> ActivityStarted
        {
            add => _eventManager.Subscribe<ActivityEventArgs>(nameof(ActivityStarted), value);
            remove => _eventManager.Unsubscribe<ActivityEventArgs>(nameof(ActivityStarted), value);
        }

        /// <summary>
        /// Event raised when a project activity stops that will block the user's input.
        /// </summary>
        public event EventHandler<ActivityEventArgs> ActivityEnded
        {
            add => _eventManager.Subscribe<ActivityEventArgs>(nameof(ActivityEnded), value);
            remove => _eventManager.Unsubscribe<ActivityEventArgs>(nameof(ActivityEnded), value);
        }

        /// <summary>
        /// Upload batches tracked for this project; the retry command works from these.
        /// </summary>
        private readonly List<ProjectUploadBatch> _uploads = new List<ProjectUploadBatch>();
        private IStudioProject _project;
        private IProjectFileTree _fileTree;
        private readonly ProjectFileTreeEditor _fileTreeEditor;
        private bool _isDashboardActive = false;
        /// <summary>
        /// HTTP 429 Too Many Requests, which System.Net.HttpStatusCode has no named member for on
        /// .NET Framework 4.8.
        /// </summary>
        private const HttpStatusCode RATE_LIMITED = (HttpStatusCode)429;

        /// <summary>
        /// Create a new view model.
        /// </summary>
        public StudioProjectViewModel(StudioViewModel pStudioViewModel, IStudioProject pProject)
            : base(pStudioViewModel)
        {
            // Both flags are get-only and set only here, so they are always true for every
            // instance.
            SyncingEnabled = true;
            SettingsEnabled = true;
            // Assigning through the property runs the event hookup below; it must come before the
            // commands that read Project.
            Project = pProject;
            CheckoutString = CoreLoc.Translated.StrCheckout;
            CheckinString = CoreLoc.Translated.StrCheckin;
            // Get-only, fixed at 24 hours for every instance.
            S3Timeout = TimeSpan.FromHours(24);
            AnalyticsData = new ProjectAnalyticsData();
            OpenProjectFileCommand = new RelayCommandAsync<object>(OpenProjectFileCommandExecute, OpenProjectFileCommandCanExecute);
            OpenProjectCopyCommand = new RelayCommandAsync<object>(pArg => OpenProjectCopyCommandExecute(pArg), OpenProjectCopyCommandCanExecute);
            OpenProjectFileVersionCommand = new RelayCommandAsync<object>(OpenProjectFileVersionCommandExecute);
            UpdateFileTreeCommand = new RelayCommandAsync<object>(UpdateFileTreeCommandExecute);
            LeaveProjectCommand = new RelayCommandAsync<object>(LeaveProjectCommandExecute);
            // Commands given "this" are built as RelayCommand with this view model as their
            // command source, while InviteAttendeesCommand uses CommandManager instead.
            PresentRenameDialogCommand = new RelayCommand(PresentRenameDialogCommandExecute, this);
            PresentAddFolderDialogCommand = new RelayCommand(PresentAddFolderDialogCommandExecute, this);
            PresentUploadFilesDialogCommand = new RelayCommand(PresentUploadFilesDialogCommandExecute, this);
            PresentUploadFolderDialogCommand = new RelayCommand(PresentUploadFolderDialogCommandExecute, this);
            PresentDeleteFileDialogCommand = new RelayCommand(PresentDeleteFileDialogCommandExecute, this);
            PresentDeleteFolderDialogCommand = new RelayCommand(PresentDeleteFolderDialogCommandExecute, this);
            PresentDeleteItemsDialogCommand = new RelayCommand(PresentDeleteItemsDialogCommandExecute, PresentDeleteItemsDialogCommandCanExecute, this);
            PresentAvailableSessionsDialogCommand = new RelayCommand(PresentAvailableSessionDialogCommandExecute, PresentAvailableSessionDialogCommandCanExecute, this);
            PresentPermissionDeniedDialogCommand = new RelayCommand(PresentPermissionDeniedDialogCommandExecute, this);
            PresentSaveFileAsDialogCommand = new RelayCommandAsync<object>(PresentSaveFileAsDialogCommandExecute);
            PresentDownloadCopyDialogCommand = new RelayCommandAsync<object>(PresentDownloadCopyDialogCommandExecute);
            PresentFileRevisionHistoryDialogCommand = new RelayCommandAsync<object>(PresentFileRevisionHistoryDialogCommandExecute, PresentFileRevisionHistoryDialogCommandCanExecute);
            PresentCheckoutReviewDialogCommand = new RelayCommandAsync<object>(PresentCheckoutReviewDialogCommandExecute, PresentCheckoutReviewDialogCommandCanExecute);
            AddFolderCommand = new RelayCommandAsync<object>(AddFolderCommandExecute);
            DeleteFolderCommand = new RelayCommandAsync<object>(DeleteFolderCommandExecute);
            DeleteFileCommand = new RelayCommandAsync<object>(DeleteFileCommandExecute);
            UploadFileCommand = new RelayCommandAsync<object>(UploadFileCommandExecute);
            UploadFolderCommand = new RelayCommandAsync<object>(UploadFolderCommandExecute);
            CheckoutFileCommand = new RelayCommandAsync<object>(CheckoutFileCommandExecute, CheckoutFileCommandCanExecute);
            CheckinFileCommand = new RelayCommandAsync<object>(CheckinFileCommandExecute, CheckinFileCommandCanExecute);
            UndoCheckoutFileCommand = new RelayCommandAsync<object>(UndoCheckoutFileCommandExecute, UndoCheckoutFileCommandCanExecute);
            PresentReplaceFileDialogCommand = new RelayCommand(ReplaceFileDialogCommandExecute, ReplaceFileDialogCommandCanExecute, this);
            PresentShareLinkDialogCommand = new RelayCommandAsync<object>(PresentShareLinkDialogCommandExecute, PresentShareLinkDialogCommandCanExecute);
            SyncProjectFilesCommand = new RelayCommandAsync<object>(SyncProjectFilesCommandExecute, SyncProjectFilesCommandCanExecute);
            SetSyncIncludeCommand = new RelayCommandAsync<object>(SetSyncIncludeCommandExecute);
            LaunchSettingsCommand = new RelayCommandAsync<object>(LaunchSettingsCommandExecute, LaunchSettingsCommandCanExecute);
            IssuesLaunchDialogCommand = new RelayCommandAsync<object>(IssuesLaunchDialogCommandExecute, IssuesLaunchDialogCommandCanExecute);
            InviteAttendeesCommand = new RelayCommand(InviteAttendeesCommandExecute, InviteAttendeesCommandCanExecute, CommandManager);
            CopyItemCommand = new RelayCommandAsync<object>(CopyItemCommandExecute, CopyItemCommandCanExecute);
            CutItemCommand = new RelayCommandAsync<object>(CutItemCommandExecute, CutItemCommandCanExecute);
            PasteCommand = new RelayCommandAsync<object>(PasteCommandExecute, PasteCommandCanExecute);
            RevertChangesCommand = new RelayCommandAsync<object>(RevertChangesCommandExecute, RevertChangesCommandCanExecute);
            UpdateServerCopyCommand = new RelayCommandAsync<object>(UpdateServerCopyCommandExecute, UpdateServerCopyCommandCanExecute);
            RefreshProjectCommand = new RelayCommandAsync<object>(RefreshProjectCommandExecute, RefreshProjectCommandCanExecute);
            RevokeCheckoutCommand = new RelayCommandAsync<object>(RevokeCheckoutCommandExecute, RevokeCheckoutCommandCanExecute);
            PresentPropertiesCommand = new RelayCommand(PresentPropertiesCommandExecute, this);
            EditOfflineWithConfirmationCommand = new RelayCommandAsync<object>(EditOfflineWithConfirmationCommandExecute, EditOfflineCommandCanExecute);
            EditOfflineCommand = new RelayCommandAsync<object>(EditOfflineCommandExecute, EditOfflineCommandCanExecute);
            DiscardChangesCommand = new RelayCommandAsync<object>(DiscardChangesCommandExecute, DiscardChangesCommandCanExecute);
            CheckoutProjectFileToSession = new RelayCommandAsync<object>(CreateSession, CheckoutProjectFileToSessionCanExecute);
            JoinSession = new RelayCommandAsync<object>(JoinSessionExecute);
            AddToExistingSession = new RelayCommandAsync<object>(AddFilesToNewSessionDocs, AddToExistingSessionCanExecute);
            RetryUploadFilesCommand = new RelayCommandAsync<object>(RetryUploadFilesCommandExecute);
            PendingChanges = new ObservableCollection<IProjectFileNode>();
            Activity = new ProjectActivityViewModel();

            // The logger is read with ?. so a null project still gets an editor, but
            // pStudioViewModel itself must not be null here or in the base constructor.
            _fileTreeEditor = new ProjectFileTreeEditor(pProject?.Logger, pStudioViewModel.Descriptor.DialogService);
        }

        private IEntitlementService EntitlementService => StudioViewModel.Descriptor.EntitlementService;

        /// <summary>
        /// Whether or not syncing is enabled.
        /// </summary>
        public bool SyncingEnabled { get; }

        /// <summary>
        /// Whether or not Project settings are enabled.
        /// </summary>
        public bool SettingsEnabled { get; }

        /// <summary>
        /// The amount of allotted time for downloads and uploads from S3.
        /// </summary>
        public TimeSpan S3Timeout { get; }

        /// <summary>
        /// Command to open a project file.
        /// </summary>
        public IAsyncCommand OpenProjectFileCommand { get; }

        /// <summary>
        /// Command to open a project file copy.
        /// </summary>
        public IAsyncCommand OpenProjectCopyCommand { get; }

        /// <summary>
        /// Command to open a project file version.
        /// </summary>
        public IAsyncCommand OpenProjectFileVersionCommand { get; }

        /// <summary>
        /// Command to leave the project.
        /// </summary>
        public IAsyncCommand LeaveProjectCommand { get; }

        /// <summary>
        /// Command to update the project file tree.
        /// </summary>
        public IAsyncCommand UpdateFileTreeCommand { get; }

        /// <summary>
        /// Command to ask user to rename project item.
        /// </summary>
        public ICommand PresentRenameDialogCommand { get; }

        /// <summary>
        /// Command to ask user to add folder.
        /// </summary>
        public ICommand PresentAddFolderDialogCommand { get; }

        /// <summary>
        /// Command to upload file.
        /// </summary>
        public ICommand PresentUploadFilesDialogCommand { get; }

        /// <summary>
        /// Command to upload a folder.
        /// </summary>
        public ICommand PresentUploadFolderDialogCommand { get; }

        /// <summary>
        /// Command to delete the project file.
        /// </summary>
        public ICommand PresentDeleteFileDialogCommand { get; }

        /// <summary>
        /// Command to present delete folder.
        /// </summary>
        public ICommand PresentDeleteFolderDialogCommand { get; }

        /// <summary>
        /// Command to present delete items.
        /// </summary>
        public ICommand PresentDeleteItemsDialogCommand { get; }

        /// <summary>
        /// Command to present available sessions.
        /// </summary>
        public ICommand PresentAvailableSessionsDialogCommand { get; }

        /// <summary>
        /// Command to present permission denied.
        /// </summary>
        public ICommand PresentPermissionDeniedDialogCommand { get; }

        /// <summary>
        /// Command to ask user to save the file as another name.
        /// </summary>
        public IAsyncCommand PresentSaveFileAsDialogCommand { get; }

        /// <summary>
        /// Command to ask user to download a server copy.
        /// </summary>
        public IAsyncCommand PresentDownloadCopyDialogCommand { get; }

        /// <summary>
        /// Command to present the file revision history.
        /// </summary>
        public IAsyncCommand PresentFileRevisionHistoryDialogCommand { get; }

        /// <summary>
        /// Command to ask user to checkout review.
        /// </summary>
        public IAsyncCommand PresentCheckoutReviewDialogCommand { get; }

        /// <summary>
        /// Command to add a new folder (background). 
        /// </summary>
        public IAsyncCommand AddFolderCommand { get; }

        /// <summary>
        /// Command to delete a project folder (background).
        /// </summary>
        public IAsyncCommand DeleteFolderCommand { get; }

        /// <summary>
        /// Command to delete a project file (background). 
        /// </summary>
        public IAsyncCommand DeleteFileCommand { get; }

        /// <summary>
        /// Command to upload files (background). 
        /// </summary>
        public IAsyncCommand UploadFileCommand { get; }

        /// <summary>
        /// Command to upload a folder (background). 
        /// </summary>
        public IAsyncCommand UploadFolderCommand { get; }

        /// <summary>
        /// Command to checkout a file (background).
        /// </summary>
        public IAsyncCommand CheckoutFileCommand { get; }

        /// <summary>
        /// Command to checkin a file (background).
        /// </summary>
        public IAsyncCommand CheckinFileCommand { get; }

        /// <summary>
        /// Command to undo a checkout (background).
        /// </summary>
        public IAsyncCommand UndoCheckoutFileCommand { get; }

        /// <summary>
        /// Command to ask user to replace a file.
        /// </summary>
        public ICommand PresentReplaceFileDialogCommand { get; }

        /// <summary>
        /// Command to ask user to share a link.
        /// </summary>
        public IAsyncCommand PresentShareLinkDialogCommand { get; }

        /// <summary>
        /// Command to sync project files (one or all).
        /// </summary>
        public IAsyncCommand SyncProjectFilesCommand { get; }

        /// <summary>
        /// Command to toggle including file in download.
        /// </summary>
        public IAsyncCommand SetSyncIncludeCommand { get; }

        /// <summary>
        /// Command to launch settings.
        /// </summary>
        public IAsyncCommand LaunchSettingsCommand { get; }

        /// <summary>
        /// Command to Launch dialog issues.
        /// </summary>
        public ICommand IssuesLaunchDialogCommand { get; }

        /// <summary>
        /// Command to invite an attendee to an online meeting.
        /// </summary>
        public ICommand InviteAttendeesCommand { get; }

        /// <summary>
        /// Command to copy item.
        /// </summary>
        public ICommand CopyItemCommand { get; }

        /// <summary>
        /// Command to cut item.
        /// </summary>
        public ICommand CutItemCommand { get; }

        /// <summary>
        /// Command to paste item.
        /// </summary>
        public IAsyncCommand PasteCommand { get; }

        /// <summary>
        /// Command to revert project file to last checked in version.
        /// </summary>
        public IAsyncCommand RevertChangesCommand { get; }

        /// <summary>
        /// Command to update the server copy of the file.
        /// </summary>
        public IAsyncCommand UpdateServerCopyCommand { get; }

        /// <summary>
        /// Command to refresh the project.
        /// </summary>
        public IAsyncCommand RefreshProjectCommand { get; }

        /// <summary>
        /// Command to revoke a user's checkout.
        /// </summary>
        public IAsyncCommand RevokeCheckoutCommand { get; }

        /// <summary>
        /// Command to present project file properties.
        /// </summary>
        public ICommand PresentPropertiesCommand { get; }

        /// <summary>
        /// Command to download a project file for offline editing with user confirmation.
        /// </summary>
        public IAsyncCommand EditOfflineWithConfirmationCommand { get; }

        /// <summary>
        /// Command to download a project file for offline editing.
        /// </summary>
        public IAsyncCommand EditOfflineCommand { get; }

        /// <summary>
        /// Command to discard changes for a project file.
        /// </summary>
        public IAsyncCommand DiscardChangesCommand { get; }

        /// <summary>
        /// Command to download the file and add it to a session with user confirmation.
        /// </summary>
        public IAsyncCommand CheckoutProjectFileToSession { get; }

        /// <summary>
        /// Command to join a session.
        /// </summary>
        public IAsyncCommand JoinSession { get; }

        /// <summary>
        /// Command to add a file to an existing session.
        /// </summary>
        public IAsyncCommand AddToExistingSession { get; }

        /// <summary>
        /// Command to retry upload files.
        /// </summary>
        public IAsyncCommand RetryUploadFilesCommand { get; }

        /// <summary>
        /// <see cref="String"/> for the checkout check mark.
        /// </summary>
        public string CheckoutString { get; }

        /// <summary>
        /// <see cref="String"/> for the checkin check mark.
        /// </summary>
        public string CheckinString { get; }

        /// <summary>
        /// <see cref="ServerConfiguration"/> for the current backend.
        /// </summary>
        public ServerConfiguration ServerConfiguration => StudioViewModel.ServerConfiguration;

        /// <summary>
        /// Get the <see cref="IAnalytics"/> created by the studio logger.
        /// </summary>
        public IAnalytics Analytics => StudioViewModel.StudioLogger.Analytics;

        public IProjectAnalyticsData AnalyticsData { get; }

        /// <summary>
        /// Set the <see cref="IStudioProject"/> that this view model represents.
        /// </summary>
        public IStudioProject Project
        {
            get
            {
                return _project;
            }
            set
            {
                // The old project's handlers are removed before the field changes, so a replaced
                // project stops raising Updated into this view model; a null old project is
                // skipped inside the unhook.
                UnhookProjectEvents(_project);
                _project = value;
                // Only Updated is attached here. The pending-changes handler is detached in
                // UnhookProjectEvents but never attached anywhere in this class, so the
                // PendingChanges mirror fills only if something else subscribes it.
                HookupProjectEvents(_project);

                if (_project != null)
                {
                    // When the studio user's behaviors disable projects, the project is still
                    // stored and Project is still announced, but document-close and
                    // connection-state handlers are not attached and NameChanged is not raised.
                    if (StudioViewModel?.StudioUser?.Behaviors?.ProjectsDisabled == true)
                    {
                        NotifyPropertyChanged(nameof(Project));
                        return;
                    }

                    // DocClosed is removed before it is added so reassignment keeps a single
                    // subscription; the old project's ConnectionStateChanged handler is removed in
                    // UnhookProjectEvents.
                    Documents.OnDocClosed -= DocClosed;
                    Documents.OnDocClosed += DocClosed;
                    _project.ConnectionStateChanged += OnConnectionStateChanged;
                }
                else
                {
                    // Setting Project to null is the only path that detaches DocClosed from the
                    // shared Documents list.
                    Documents.OnDocClosed -= DocClosed;
                }
                NotifyPropertyChanged(nameof(Project));
                // NameChanged is raised through the weak event manager after the property
                // notification, so listeners reading Project during the event see the new value.
                RaiseNameChanged();
            }
        }

        /// <summary>
        /// Set the <see cref="IProjectFileTree"/> that this view model represents.
        /// </summary>
        public IProjectFileTree FileTree
        {
            get
            {
                return _fileTree;
            }
            set
            {
                _fileTree = value;

                NotifyPropertyChanged(nameof(FileTree));
            }
        }

        /// <summary>
        /// The list of pending changes.
        /// </summary>
        public ObservableCollection<IProjectFileNode> PendingChanges { get; }

        /// <summary>
        /// The list of current Project Activities & Notifications
        /// </summary>
        public IProjectActivityViewModel Activity { get; }

        /// <summary>
        /// Returns the documents list from the model
        /// </summary>
        public Documents Documents => StudioViewModel.Descriptor.Documents;

        /// <summary>
        /// Gets the IStudioDialogService from the studio view model
        /// </summary>
        public IStudioDialogService DialogService => StudioViewModel.Descriptor.DialogService;

        private bool _cancelDownloadFilesAndFoldersFromRoot = false;

        private readonly List<string> _filesWithDownloadErrors = new List<string>();

        private readonly AsyncLock _goOnlineLock = new AsyncLock();

        private bool _isGoingOnlineAndExecuting = false;


        /// <summary>
        /// Upate project sessions info.
        /// </summary>
        public async Task UpdateProjectSessionsInfo()
        {
            // Returns silently when there is no project, it is offline, or it has no connection;
            // callers get no signal that session info was left unchanged.
            if (Project == null || !Project.Online() || Project.Connection == null)
                return;

            // Only Sessions and PermissionVersion are copied from the fetched info; other fields
            // of Project.Info keep their cached values.
            var info = await Project.Connection.GetProjectInfo(Project.Info.Id);
            Project.Info.Sessions = info.Sessions;
            Project.Info.PermissionVersion = info.PermissionVersion;
        }

        private void UnhookProjectEvents(IStudioProject pProject)
        {
            if (pProject != null)
            {
                pProject.Updated -= Project_Updated;
                pProject.ConnectionStateChanged -= OnConnectionStateChanged;
                pProject.PendingChanges.Items.CollectionChanged -= PendingChanges_CollectionChanged;
            }
        }

        private void Project_Updated(object sender, EventArgs e)
        {
            // The tree root's label follows the project name, so a rename on the server shows in
            // the tree without rebuilding it.
            if (FileTree != null)
                FileTree.RootNode.Label = Project.Info.Name;
            RaiseNameChanged();

            // Refresh projects, we could be checking in something important
            StudioViewModel?.StudioUser?.GetProjects(false);
        }

        private void PendingChanges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; Reset, Replace and Move leave PendingChanges
            // untouched, so a cleared source list leaves stale nodes.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (PendingChangeItem item in e.NewItems)
                {
                    IProjectFileNode node = CreatePendingChangeNode(item);

                    // A null node is skipped, so a pending item can be absent from the mirror.
                    if (node != null)
                        PendingChanges.Add(node);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Matches are gathered first because removing from PendingChanges while
                // enumerating the Where over it would throw.
                var toRemove = new List<IProjectFileNode>();

                foreach (PendingChangeItem pcItem in e.OldItems)
                {
                    // Matching is by item ID, so every node sharing the removed item's ID is
                    // dropped, duplicates included.
                    var nodesWithMatches = PendingChanges.Where(a => a.ProjectFile.Info.Id.Value == pcItem.ID);
                    toRemove.AddRange(nodesWithMatches);
                }

                foreach (var n in toRemove)
                    PendingChanges.Remove(n);
            }
        }

        private IProjectFileNode CreatePendingChangeNode(PendingChangeItem pItem)
        {
            // Files are looked up by local path; a file that was never synced has no repository
            // entry and gets a detached copy built from the pending item instead.
            IStudioProjectFile pfile = Project.FileRepository.GetByPath(pItem.CurrentPath);

            if (pfile == null) // If it wasn't synced
            {
                var info = new StudioProjectFileInfo();
                // The id combines the project's id with the pending item's id, so the Remove
                // branch above can match it by ID value.
                info.Id = new StudioProjectItemId(Project.Info.Id, pItem.ID);
                info.LocalPath = pItem.CurrentPath;
                info.Path = pItem.CurrentPath;
                info.Name = pItem.Name;

                pfile = Project.ProjectItemFactory.GetProjectCopy(Project, Project.Connection, info);
            }

            // The node has no parent; it lives only in the pending-changes list, not in the file
            // tree.
            var node = new ProjectFileNode(null, pfile, this);

            // Conflict and rogue states are exclusive here; any other state leaves both flags
            // false.
            if (pItem.State == PendingChangeState.ConflictException)
            {
                node.IsInConflict = true;
            }
            else if (pItem.State == PendingChangeState.RogueException)
            {
                node.IsRogueEdit = true;
            }

            return node;
        }

        /// <summary>
        /// Stops at the first item that fails; an empty list returns true.
        /// </summary>
        private bool CanExecuteAll<T>(IEnumerable<T> pList, Func<object, bool> pCanExecute)
        {
            foreach (T item in pList)
            {
                if (!pCanExecute(item))
                    return false;
            }

            return true;
        }

        private void HookupProjectEvents(IStudioProject pProject)
        {
            if (pProject != null)
            {
                pProject.Updated += Project_Updated;
            }
        }

        /// <summary>
        /// Update the cache of what files have been sync'ed, or partially sync'ed, with server.
        /// </summary>
        public async Task UpdateSyncCaches()
        {
            // The sync map is updated before the descendant map, which is derived per folder from
            // which files are synced.
            await Project.UpdateSyncMap();
            await Project.UpdateHasSyncedDescendantMap();
        }

        /// <summary>
        /// Retrieve remote path for a project file
        /// </summary>
        /// <param name="pFileNode">ProjectFile for which to get a remote path</param>
        public string GetRemoteFilePath(IProjectFileNode pFileNode)
        {
            return StudioViewModel.Endpoint.ToString() + _project?.Info.Id.Value + pFileNode.ProjectFile.Info.Path;
        }

        /// <summary>
        /// Retrieve remote path for a project file
        /// </summary>
        /// <param name="pFileNode">ProjectFile for which to get a remote path</param>
        public string GetRemoteFilePathWithProjects(IProjectFileNode pFileNode)
        {
            return StudioViewModel.Endpoint.ToString() + "projects/" + _project?.Info.Id.Value + pFileNode.ProjectFile.Info.Path;  
        }
    }
}
