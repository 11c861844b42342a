using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The handlers of the project view's file commands (check-in, undo and revoke checkout, server copy update, revert,
    /// edit offline, replace, invite, properties, share link, settings, sync include, sync, copy, cut, paste, refresh) and of the project's
    /// connection changes.
    /// </summary>
    public partial class StudioProjectViewModel
    {
        private bool CheckinFileCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
                return false;

#pragma warning disable CS0618
            if (!EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut"))
                return false;
#pragma warning restore CS0618

            var itemNodeList = GetIProjectItemNodeList(pObject);
            if (itemNodeList != null)
                return CanExecuteAll(itemNodeList, CheckinFileCommandCanExecute);

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode != null && fileNode.IsCheckedOutByMe && fileNode.IsAvailable && !fileNode.IsInConflict;
        }

        private async Task CheckinFileCommandExecute(object pObject)
        {
            var argsList = new List<CheckinFileArgs>();
            var nodeList = GetIProjectItemNodeList(pObject);
            if (nodeList != null)
            {
                foreach (var node in nodeList.OfType<IProjectFileNode>())
                    argsList.Add(new CheckinFileArgs(node.Parent as ProjectFolderNode, node, null, null));
            }
            else if (pObject is CheckinFileArgs checkinArgs)
            {
                argsList.Add(checkinArgs);
            }
            else
            {
                IProjectFileNode fileNode = GetCommandFileNode(pObject);
                if (fileNode != null)
                    argsList.Add(new CheckinFileArgs(fileNode.Parent as ProjectFolderNode, fileNode, null, null));
            }

            if (argsList.Count == 0)
                return;

            try
            {
                var performer = new CheckinFilesPerformer(this);
                if (!await performer.Run(argsList))
                    return;

                foreach (var args in argsList)
                    args.PostAction?.Invoke();

                await RefreshParentFolders(argsList.Select(a => a.FileNode));
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception checking in studio project files.", exception);
            }
        }

        private bool UndoCheckoutFileCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
                return false;

            var itemNodeList = GetIProjectItemNodeList(pObject);
            if (itemNodeList != null)
                return CanExecuteAll(itemNodeList, UndoCheckoutFileCommandCanExecute);

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode != null && fileNode.IsCheckedOutByMe;
        }

        private async Task UndoCheckoutFileCommandExecute(object pObject)
        {
            List<IProjectFileNode> fileNodes = GetCommandFileNodes(pObject);
            try
            {
                foreach (var fileNode in fileNodes)
                {
                    await CloseWorkingCopy(fileNode as ProjectFileNode);
                    await fileNode.ProjectFile.UndoCheckout(false);
                    Project.PendingChanges.RemoveById(fileNode.ProjectFile.Info.Id.Value);
                }

                await RefreshParentFolders(fileNodes);
            }
            catch (StudioException ex)
            {
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception undoing the checkout of studio project files.", exception);
            }
        }

        private bool RevokeCheckoutCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online() || !Project.Permissions.CanRevokeCheckout())
                return false;

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode != null && fileNode.CanRevokeCheckout;
        }

        private async Task RevokeCheckoutCommandExecute(object pObject)
        {
            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            if (fileNode == null)
                return;

            try
            {
                await fileNode.ProjectFile.RevokeCheckout();
                await RefreshParentFolders(new[] { fileNode });
            }
            catch (StudioException ex)
            {
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception revoking the checkout of a studio project file.", exception);
            }
        }

        private bool UpdateServerCopyCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online() || !Project.Permissions.CanReviseFiles())
                return false;

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode != null && fileNode.IsCheckedOutByMe && fileNode.CanWrite && PendingChanges.Contains(fileNode);
        }

        private async Task UpdateServerCopyCommandExecute(object pObject)
        {
            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            if (fileNode == null)
                return;

            try
            {
                await fileNode.ProjectFile.UpdateServerCopy();
                await RefreshParentFolders(new[] { fileNode });
            }
            catch (StudioException ex)
            {
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception updating the server copy of a studio project file.", exception);
            }
        }

        /// <summary>
        /// Editing offline checks the file out to this user while the project is offline.
        /// </summary>
        private bool EditOfflineCommandCanExecute(object pObject)
        {
            if (Project == null || Project.Online() || !Project.Permissions.CanReviseFiles())
                return false;

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode != null && fileNode.CanWrite && fileNode.IsAvailable && !fileNode.IsCheckedOut();
        }

        private async Task EditOfflineWithConfirmationCommandExecute(object pObject)
        {
            if (!DialogService.PresentEditOfflineDialog())
                return;

            await EditOfflineCommandExecute(pObject);
        }

        private async Task EditOfflineCommandExecute(object pObject)
        {
            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            if (fileNode == null)
                return;

            try
            {
                fileNode.ProjectFile = await fileNode.ProjectFile.CheckoutOffline();
                Project.PendingChanges.AddOrUpdate(Project.CreatePendingChangeItem(fileNode.ProjectFile, PendingChangeState.CheckedOut));
                fileNode.Refresh();
                await LoadPendingChanges();
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception editing a studio project file offline.", exception);
            }
        }

        private bool RevertChangesCommandCanExecute(object pObject)
        {
            if (Project == null)
                return false;

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode != null && fileNode.IsCheckedOutByMe && PendingChanges.Contains(fileNode);
        }

        /// <summary>
        /// After confirmation the working copy of the checked-out file takes the project copy it was checked out
        /// from again; the file stays checked out.
        /// </summary>
        private async Task RevertChangesCommandExecute(object pObject)
        {
            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            if (fileNode == null)
                return;

            bool confirmed = false;
            DialogService.PresentYesNoDialog(CoreLoc.Translated.StrRevertChanges, CoreLoc.Translated.StrWarningRevertMsg,
                () => confirmed = true, YesNoDialogType.DismissAlert, true);
            if (!confirmed)
                return;

            try
            {
                string projectCopyPath = await fileNode.ProjectFile.GetProjectCopyPath();
                if (string.IsNullOrEmpty(projectCopyPath) || !File.Exists(projectCopyPath))
                {
                    await DialogService.PresentMessage(string.Format(
                        CoreLoc.Translated.ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound, fileNode.ProjectFile.Info.Name),
                        DialogMessageEnum.Err);
                    return;
                }

                await CloseWorkingCopy(fileNode as ProjectFileNode);
                string workingCopyPath = await fileNode.ProjectFile.GetWorkingCopyPath();
                if (File.Exists(workingCopyPath))
                    SetFileToNormal(workingCopyPath);
                File.Copy(projectCopyPath, workingCopyPath, true);
                fileNode.RaiseLocalCopyChanged();
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception reverting the changes of a studio project file.", exception);
            }
        }

        private bool InviteAttendeesCommandCanExecute(object pObject)
        {
            return Project != null && Project.Online() && Project.Permissions.CanInvite();
        }

        /// <summary>
        /// Invites the e-mail addresses typed in the input dialog to the project.
        /// </summary>
        private async void InviteAttendeesCommandExecute(object pObject)
        {
            string emails = null;
            DialogService.PresentInputDialog(CoreLoc.Translated.StrInvite, input => emails = input, CoreLoc.Translated.StrInvitees, string.Empty);
            if (string.IsNullOrWhiteSpace(emails))
                return;

            try
            {
                await Project.Invite(string.Empty, emails);
            }
            catch (StudioException ex)
            {
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception inviting attendees to the studio project.", exception);
            }
        }

        private bool ReplaceFileDialogCommandCanExecute(object pObject)
        {
            return CanReplaceFile(GetCommandFileNode(pObject));
        }

        /// <summary>
        /// The picked file replaces the working copy of the checked-out file.
        /// </summary>
        private void ReplaceFileDialogCommandExecute(object pObject)
        {
            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            if (fileNode == null)
                return;

            DialogService.PresentSystemFileBrowser(async files =>
            {
                FileModel file = files?.FirstOrDefault();
                if (file != null)
                    await ReplaceFile(fileNode.ProjectFile, file.FilePath);
            }, null, false, false, false);
        }

        private void PresentPropertiesCommandExecute(object pObject)
        {
            var node = pObject as IProjectItemNode ?? (pObject as PropertiesArgs)?.Node;
            if (CanShowProperties(node))
                ShowProperties(node);
        }

        private bool PresentShareLinkDialogCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online() || !Project.Permissions.CanShareItems())
                return false;

            return pObject is IProjectItemNode;
        }

        private Task PresentShareLinkDialogCommandExecute(object pObject)
        {
            DialogService.PresentShareLinkDialog(new ShareLinkViewModel(StudioViewModel));
            return Task.CompletedTask;
        }

        private bool LaunchSettingsCommandCanExecute(object pObject)
        {
            return Project != null && Project.Online() && SettingsEnabled;
        }

        private Task LaunchSettingsCommandExecute(object pObject)
        {
            return EditProjectSettings();
        }

        /// <summary>
        /// Includes the item in the offline sync or takes it out (the node keeps the choice in the project's sync
        /// map), then rebuilds the project's sync caches.
        /// </summary>
        private async Task SetSyncIncludeCommandExecute(object pObject)
        {
            if (!(pObject is SetSyncIncludeArgs args) || args.ItemNode == null || Project == null)
                return;

            args.ItemNode.IncludeInSync = args.IncludeInSync;
            try
            {
                await UpdateSyncCaches();
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception updating the sync caches of the studio project.", exception);
            }
        }

        private bool IssuesLaunchDialogCommandCanExecute(object pObject)
        {
            return Project != null && Project.Online() && Project.Settings.IsIssuesEnabled;
        }

        /// <summary>
        /// Shows the project's dashboard at its issues tab: the tab the dashboard starts on is kept in the project's
        /// settings.
        /// </summary>
        private Task IssuesLaunchDialogCommandExecute(object pObject)
        {
            Project.Settings.StartingTabKey = TabItemKeys.Issues;
            Project.Settings.Save();
            SetDashboardActivated();
            return Task.CompletedTask;
        }

        private bool CopyItemCommandCanExecute(object pObject)
        {
            List<IProjectItemNode> items = GetPasteItems(pObject);
            return Project != null && Project.Online() && items.Count > 0 && items.All(item => item.Parent != null);
        }

        private Task CopyItemCommandExecute(object pObject)
        {
            _fileTreeEditor.Copy(GetPasteItems(pObject));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Cut items move on paste, so their files may not be checked out and the user must be allowed to delete
        /// them from where they are.
        /// </summary>
        private bool CutItemCommandCanExecute(object pObject)
        {
            if (!CopyItemCommandCanExecute(pObject) || !Project.Permissions.CanDeleteItems())
                return false;

            return GetPasteItems(pObject).OfType<IProjectFileNode>().All(fileNode => !fileNode.IsCheckedOut() && !fileNode.IsOpen);
        }

        private Task CutItemCommandExecute(object pObject)
        {
            _fileTreeEditor.Cut(GetPasteItems(pObject));
            return Task.CompletedTask;
        }

        private bool PasteCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online() || !_fileTreeEditor.HasItems || !Project.Permissions.CanAddItem())
                return false;

            return pObject == null || pObject is ProjectFolderNode;
        }

        /// <summary>
        /// Pastes the copied or cut items into the folder (the project's root folder without one), with the progress dialog.
        /// </summary>
        private async Task PasteCommandExecute(object pObject)
        {
            var destination = pObject as ProjectFolderNode ?? FileTree?.RootNode as ProjectFolderNode;
            if (destination == null)
                return;

            var progressViewModel = new StudioProgressViewModel(StudioViewModel)
            {
                Title = CoreLoc.Translated.StrCopyingDot3X,
                CloseOnFinish = true
            };
            DialogService.PresentProgressDialog(progressViewModel);
            try
            {
                await CopyProjectFilesToDest(destination, progressViewModel);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception pasting in the studio project.", exception);
            }
            finally
            {
                progressViewModel.Finished = true;
            }
        }

        /// <summary>
        /// Reloads the folder from the server into its node and opens it, so pasted items show.
        /// </summary>
        private async Task RefreshAndExpand(ProjectFolderNode pFolder)
        {
            await pFolder.ProjectFolder.GetContents(false);
            await pFolder.UpdateContents(false, false);
            pFolder.Expand();
        }

        private bool SyncProjectFilesCommandCanExecute(object pObject)
        {
            return SyncingEnabled && Project != null && Project.Online() && Project.SyncIncludeMap.Values.Any(included => included);
        }

        /// <summary>
        /// Downloads the project copy of each file taken into the offline sync (by itself or by its folder) whose
        /// server copy is newer, with the progress dialog.
        /// </summary>
        private async Task SyncProjectFilesCommandExecute(object pObject)
        {
            IStudioProjectFolder rootFolder = await Project.GetRootFolder();
            if (rootFolder == null)
                return;

            var progressViewModel = new StudioProgressViewModel(StudioViewModel)
            {
                Title = CoreLoc.Translated.StrSync,
                CloseOnFinish = true
            };
            DialogService.PresentProgressDialog(progressViewModel);
            try
            {
                await SyncFolderFiles(rootFolder, false, progressViewModel);
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception syncing the studio project files.", exception);
            }
            finally
            {
                progressViewModel.Finished = true;
            }
        }

        private async Task SyncFolderFiles(IStudioProjectFolder pFolder, bool pParentIncluded, StudioProgressViewModel pProgress)
        {
            bool folderIncluded = IsIncludedInSync(pFolder.Info.Id.Value, pParentIncluded);
            await pFolder.GetContents(false);
            foreach (IStudioProjectFile file in pFolder.GetFiles().ToList())
            {
                if (pProgress.CancellationTokenSource.IsCancellationRequested)
                    return;
                if (!IsIncludedInSync(file.Info.Id.Value, folderIncluded) || !await file.IsDownloadRequired())
                    continue;

                string path = await file.GetProjectCopyPath();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (File.Exists(path))
                    SetFileToNormal(path);
                await DownloadFile(path, file, pProgress);
            }

            foreach (IStudioProjectFolder folder in pFolder.GetFolders().ToList())
                await SyncFolderFiles(folder, folderIncluded, pProgress);
        }

        /// <summary>
        /// An item's own sync choice, or without one its folder's.
        /// </summary>
        private bool IsIncludedInSync(int pItemId, bool pParentIncluded)
        {
            return Project.SyncIncludeMap.TryGetValue(pItemId, out bool included) ? included : pParentIncluded;
        }

        private bool RefreshProjectCommandCanExecute(object pObject)
        {
            return Project != null && Project.Online();
        }

        /// <summary>
        /// Reloads the project's info and pending changes from the server and rebuilds the file tree.
        /// </summary>
        private async Task RefreshProjectCommandExecute(object pObject)
        {
            if (Project == null)
                return;

            RaiseActivityStarted();
            try
            {
                await Project.UpdateProjectInfo();
                await Project.UpdatePendingChangeConflicts();
                await UpdateFileTreeCommandExecute(pObject);
                RaiseRefreshExecuted();
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException("Exception refreshing the studio project.", exception);
            }
            finally
            {
                RaiseActivityEnded();
            }
        }

        /// <summary>
        /// Runs the action once the project is online, going online first when it is not; one at a time.
        /// </summary>
        public async Task GoOnlineAndExecute(Func<Task> pOnlineAction)
        {
            if (Project == null || pOnlineAction == null)
                return;

            using (await _goOnlineLock.LockAsync())
            {
                _isGoingOnlineAndExecuting = true;
                try
                {
                    if (!Project.Online())
                        await Project.JoinOnline();

                    if (Project.Online())
                        await pOnlineAction();
                }
                catch (StudioException ex)
                {
                    await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
                finally
                {
                    _isGoingOnlineAndExecuting = false;
                }
            }
        }

        /// <summary>
        /// The server cannot be reached: the project goes on offline, unless it is just going online.
        /// </summary>
        public async Task LostConnection()
        {
            if (Project == null || !Project.Online() || _isGoingOnlineAndExecuting)
                return;

            await Project.JoinOffline();
        }

        /// <summary>
        /// The project went online or offline: the file tree is rebuilt, from the server only when online.
        /// </summary>
        private Task OnConnectionStateChanged()
        {
            return UpdateFileTreeCommandExecute(new ProjectRefreshOptions(Project != null && Project.Online()));
        }

        /// <summary>
        /// The file node a command is given: the node itself, the node of a URI, or the node of its args.
        /// </summary>
        private IProjectFileNode GetCommandFileNode(object pObject)
        {
            switch (pObject)
            {
                case IProjectFileNode fileNode:
                    return fileNode;
                case string uri:
                    return GetFileNodeFromUri(uri);
                case RevertChangesArgs revertArgs:
                    return revertArgs.FileNode;
                case EditOfflineArgs editOfflineArgs:
                    return editOfflineArgs.FileNode;
                case CheckinFileArgs checkinArgs:
                    return checkinArgs.FileNode;
                case IList<IProjectItemNode> list when list.Count == 1:
                    return list[0] as IProjectFileNode;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The file tree's own node of the file a command is given, which may be another instance than the one passed.
        /// </summary>
        private IProjectFileNode GetFileNodeFromFileTree(object pObject)
        {
            if (!(pObject is IProjectFileNode fileNode) || FileTree?.RootNode == null)
                return null;

            return FileTree.GetFileNodeForId(fileNode.Id, FileTree.RootNode);
        }

        /// <summary>
        /// The items of a copy, cut or paste: paste args (the project view's selection), nodes, or one node.
        /// </summary>
        private static List<IProjectItemNode> GetPasteItems(object pObject)
        {
            switch (pObject)
            {
                case IEnumerable<PasteArgs> pasteArgs:
                    return pasteArgs.Where(args => args?.Item != null).Select(args => args.Item).ToList();
                case IEnumerable<IProjectItemNode> nodes:
                    return nodes.Where(node => node != null).ToList();
                case IProjectItemNode node:
                    return new List<IProjectItemNode> { node };
                default:
                    return new List<IProjectItemNode>();
            }
        }

        private List<IProjectFileNode> GetCommandFileNodes(object pObject)
        {
            var nodeList = GetIProjectItemNodeList(pObject);
            if (nodeList != null)
                return nodeList.OfType<IProjectFileNode>().ToList();

            IProjectFileNode fileNode = GetCommandFileNode(pObject);
            return fileNode == null ? new List<IProjectFileNode>() : new List<IProjectFileNode> { fileNode };
        }

        /// <summary>
        /// Reloads the folders that hold the files from the server, then their tree nodes.
        /// </summary>
        private async Task RefreshParentFolders(IEnumerable<IProjectFileNode> pFileNodes)
        {
            var parents = new List<ProjectFolderNode>();
            foreach (var fileNode in pFileNodes)
            {
                if (fileNode?.Parent is ProjectFolderNode parent && parents.All(p => p.Id != parent.Id))
                    parents.Add(parent);
            }

            foreach (var parent in parents)
            {
                await parent.ProjectFolder.GetContents(false);
                await parent.UpdateContents(false, false);
            }

            await LoadPendingChanges();
            NotifyPropertyChanged(nameof(FileTree));
        }
    }
}
