/*
 * Gates and dispatches the file and folder actions of a collaboration project view, such as
 * upload, rename, delete, check-out, session, clipboard and offline edit actions. Most actions
 * come as a pair: a Can method checks project state, entitlement flags and folder permissions, and
 * the matching action method hands the node or list to a command or dialog held by the view model.
 * The Can methods are meant to be checked first, since most action methods run their command
 * without re-checking. The last part raises the view model's events by name and exposes its
 * commands to the interface as plain ICommand values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.Projects;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Returns false early when there is no project, the project is offline, or the add-files
        /// entitlement is off. Otherwise the folder must allow writing and uploading, the
        /// permissions of the folder's own view model project must allow adding items, and the
        /// folder permission check must pass at Write level.
        /// </summary>
        public bool CanUploadFiles(IProjectFolderNode pParentFolderNode)
        {
            if (Project is null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
            {
                return false;
            }

            return pParentFolderNode.CanWrite && pParentFolderNode.CanUpload && pParentFolderNode.ViewModel.Project.Permissions.CanAddItem() && CheckFolderPermissions.Check(pParentFolderNode, RESTProjectFolderPermissionLevel.Write);
        }

        /// <summary>
        /// Opens the upload dialog for the folder and does nothing when no folder is given; the
        /// dialog, not this method, collects the files.
        /// </summary>
        public void UploadFiles(IProjectFolderNode pParentFolderNode)
        {
            if (pParentFolderNode is null)
            {
                return;
            }

            DialogService.PresentUploadProjectFilesDialog(this, pParentFolderNode);
        }

        /// <summary>
        /// Skips the dialog and sends known local paths straight to the upload command. A null
        /// folder, a null sequence or an empty sequence returns a completed task, so callers can
        /// always await the result.
        /// </summary>
        public Task UploadFiles(IProjectFolderNode pParent, IEnumerable<string> pPaths)
        {
            if (pParent is not null && pPaths is not null && pPaths.Any())
            {
                // The paths are copied into a list so the command gets a fixed set, even if the
                // caller's sequence is lazy.
                AddProjectFilesArgs args = new AddProjectFilesArgs(pParent, pPaths.ToList());

                return UploadFileCommand.ExecuteAsync(args);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Applies the same gates as CanUploadFiles, except that the add-item permission is read
        /// from this view model's Project rather than from the folder's view model.
        /// </summary>
        public bool CanAddNewFolder(IProjectFolderNode pParentFolder)
        {
            if (Project is null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
            {
                return false;
            }

            return pParentFolder.CanWrite && pParentFolder.CanUpload && Project.Permissions.CanAddItem() && CheckFolderPermissions.Check(pParentFolder, RESTProjectFolderPermissionLevel.Write);
        }

        public void AddNewFolder(IProjectFolderNode pParentFolder)
        {
            PresentAddFolderDialogCommand.Execute(pParentFolder);
        }

        /// <summary>
        /// Like CanUploadFiles, but it also requires the folder's own view model project to be
        /// online, besides this view model's Project.
        /// </summary>
        public bool CanUploadFolder(IProjectFolderNode pParentFolder)
        {
            if (Project is null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
            {
                return false;
            }

            return pParentFolder.ViewModel.Project.Online() && pParentFolder.CanWrite && pParentFolder.CanUpload && pParentFolder.ViewModel.Project.Permissions.CanAddItem() && CheckFolderPermissions.Check(pParentFolder, RESTProjectFolderPermissionLevel.Write);
        }

        public void UploadFolder(IProjectFolderNode pParentFolder)
        {
            PresentUploadFolderDialogCommand.Execute(pParentFolder);
        }

        /// <summary>
        /// Both revision history and share link leave the whole decision to their dialog commands'
        /// CanExecute.
        /// </summary>
        public bool CanShowRevisionHistory(IProjectItemNode pNode)
        {
            return PresentFileRevisionHistoryDialogCommand.CanExecute(pNode);
        }

        public void ShowRevisionHistory(IProjectItemNode pNode)
        {
            PresentFileRevisionHistoryDialogCommand.ExecuteAsync(pNode);
        }

        public bool CanShareLink(IProjectItemNode pNode)
        {
            return PresentShareLinkDialogCommand.CanExecute(pNode);
        }

        public void ShareLink(IProjectItemNode pNode)
        {
            PresentShareLinkDialogCommand.ExecuteAsync(pNode);
        }

        /// <summary>
        /// An empty or null selection cannot be deleted. Each item is checked in order, and the
        /// first one that fails makes the whole selection fail. For example, with a closed file,
        /// then an upload placeholder, then an open file, the third item returns false.
        /// </summary>
        public bool CanDelete(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            foreach (IProjectItemNode projectItemNode in pList)
            {
                // An open file blocks deletion before any other check. This test runs ahead of the
                // upload-node test, so it applies to every ProjectFileNode.
                if (projectItemNode is ProjectFileNode)
                {
                    ProjectFileNode projectFileNode = projectItemNode as ProjectFileNode;

                    if (IsFileOpenNonAsync(projectFileNode))
                    {
                        return false;
                    }
                }

                // An upload placeholder passes without the dialog check, and the scan goes on to
                // the items after it.
                if (projectItemNode is ProjectUploadNode)
                {
                    continue;
                }

                if (!PresentDeleteItemsDialogCommand.CanExecute(projectItemNode))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The whole list goes to the delete dialog command as one argument, so a single dialog
        /// covers every selected item.
        /// </summary>
        public void Delete(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return;
            }

            PresentDeleteItemsDialogCommand.Execute(pList);
        }

        /// <summary>
        /// A new session needs the create-sessions entitlement on top of every rule for adding to
        /// an existing session.
        /// </summary>
        public bool CanAddFilesToNewSession(IList<IProjectItemNode> pList)
        {
            return EntitlementService.IsFeatureEnabled("Collaboration.CreateProjectsSessions") && CanAddFilesToExistingSession(pList);
        }

        /// <summary>
        /// Every item must be a file node that CanAddNodeToSession accepts. One folder or one
        /// rejected file makes the whole selection fail, and an empty list also fails.
        /// </summary>
        public bool CanAddFilesToExistingSession(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            foreach (IProjectItemNode item in pList)
            {
                if (item is not IProjectFileNode projectFileNode)
                {
                    return false;
                }

                if (!CanAddNodeToSession(projectFileNode))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Joining is offered only for a selection of exactly one file that is already in a
        /// session; two or more items, or a folder, return false.
        /// </summary>
        public bool CanJoinSession(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0 || pList.Count > 1)
            {
                return false;
            }

            if (pList[0] is not IProjectFileNode fileNode)
            {
                return false;
            }

            if (fileNode.InSession)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Items that are not file nodes are dropped without notice. The rest are wrapped one
        /// argument per file and sent to the check-out command in one call.
        /// </summary>
        public async Task AddFilesToNewSession(IList<IProjectItemNode> pList)
        {
            List<CheckoutProjectFileToSessionArgs> args = new List<CheckoutProjectFileToSessionArgs>();

            foreach (IProjectItemNode item in pList)
            {
                if (item is IProjectFileNode)
                {
                    CheckoutProjectFileToSessionArgs arg = new CheckoutProjectFileToSessionArgs(item as IProjectFileNode);
                    args.Add(arg);
                }
            }

            await CheckoutProjectFileToSession.ExecuteAsync(args);
        }

        /// <summary>
        /// Each file is paired with the same session DTO, so the command adds the whole batch to
        /// that one session.
        /// </summary>
        public async Task AddFilesToExistingSession(IList<IProjectItemNode> pList, ProjectSessionsResponseDto pSessionDto)
        {
            List<AddToExistingSessionArgs> args = new List<AddToExistingSessionArgs>();

            foreach (IProjectItemNode item in pList)
            {
                if (item is IProjectFileNode)
                {
                    AddToExistingSessionArgs arg = new AddToExistingSessionArgs(item as IProjectFileNode, pSessionDto);
                    args.Add(arg);
                }
            }

            await AddToExistingSession.ExecuteAsync(args);
        }

        /// <summary>
        /// Joins the session of each selected file in turn and records one analytics event for the
        /// whole run. Its duration timer starts before the first join.
        /// </summary>
        public async Task JoinFileSession(IList<IProjectItemNode> pList)
        {
            var eventAccumulator = new AnalyticsEventAccumulator(AnalyticsCategory.Collab, "join");
            eventAccumulator.Add("event_source", "project_session_join");
            eventAccumulator.TimerStart("process_duration_ms");

            try
            {
                foreach (IProjectItemNode item in pList)
                {
                    // Only the concrete ProjectFileNode type carries the SessionId read here;
                    // other node types are skipped.
                    if (item is ProjectFileNode)
                    {
                        var fileNode = item as ProjectFileNode;
                        await StudioViewModel.JoinStudioSession(fileNode.SessionId, StudioViewModel.StudioUser, false, eventAccumulator);
                        // The session is refreshed after each join, before the next file is
                        // processed.
                        StudioViewModel.SessionViewModel.Session.Refresh();
                    }
                }
            }
            catch (StudioException pException)
            {
                await DialogService.PresentMessage(pException.Message, DialogMessageEnum.Err);
                eventAccumulator.AddOrAppend("exception", pException.GetType().Name);
            }
            finally
            {
                // Runs on success and on failure, so the event is always finalized once. The
                // null-conditional chain passes null when there is no project or no logger.
                eventAccumulator.Finalize(Project?.Logger?.Analytics);
            }
        }

        /// <summary>
        /// Dispatches on the concrete node classes. A node that implements only the interfaces, or
        /// any other node type, returns false.
        /// </summary>
        public bool CanRenameItem(IProjectItemNode pNode)
        {
            if (pNode is ProjectFileNode && CanRenameFile((ProjectFileNode)pNode))
            {
                return true;
            }

            if (pNode is ProjectFolderNode && CanRenameFolder((ProjectFolderNode)pNode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The root folder can never be renamed. Renaming needs Delete-level folder permission
        /// rather than Write, and the node must allow both rename and delete.
        /// </summary>
        public bool CanRenameFolder(IProjectFolderNode pFolderNode)
        {
            if (Project is null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
            {
                return false;
            }

            return !pFolderNode.IsRootNode && pFolderNode.CanRename && pFolderNode.CanDelete && Project.Permissions.CanRenameItems() && CheckFolderPermissions.Check(pFolderNode, RESTProjectFolderPermissionLevel.Delete);
        }

        /// <summary>
        /// Checks run from project state to file state, then parent, open state, pending changes
        /// and permissions. Any file that is in a session, checked out, in conflict, rogue-edited
        /// or unavailable is refused.
        /// </summary>
        public bool CanRenameFile(IProjectFileNode pFileNode)
        {
            if (Project is null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
            {
                return false;
            }

            if (pFileNode.IsRogueEdit || pFileNode.InSession || pFileNode.IsInConflict || pFileNode.IsCheckedOut() || !pFileNode.IsAvailable)
            {
                return false;
            }

            // A parent that is not a ProjectFolderNode turns into null through the cast and blocks
            // the rename.
            ProjectFolderNode parent = pFileNode.Parent as ProjectFolderNode;

            if (parent is null || !parent.CanRename)
            {
                return false;
            }

            if (IsFileOpenNonAsync(pFileNode))
            {
                return false;
            }

            // A file with pending changes in this view model cannot be renamed, and, as with
            // folders, Delete-level permission is required.
            return !PendingChanges.Contains(pFileNode) && Project.Permissions.CanRenameItems() && CheckFolderPermissions.Check(pFileNode, RESTProjectFolderPermissionLevel.Delete);
        }

        public void RenameItem(IProjectItemNode pNode)
        {
            PresentRenameDialogCommand.Execute(pNode);
        }

        /// <summary>
        /// The node argument is not used; the answer depends only on the project being online and
        /// the save-files entitlement.
        /// </summary>
        public bool CanDownloadCopy(IProjectItemNode pNode)
        {
            return Project.Online() && EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");
        }

        public void DownloadCopy(IProjectItemNode pNode)
        {
            PresentDownloadCopyDialogCommand.Execute(pNode);
        }

        public bool CanUndoCheckout(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            return UndoCheckoutFileCommand.CanExecute(pList);
        }

        public async Task UndoCheckout(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return;
            }

            await UndoCheckoutFileCommand.ExecuteAsync(pList);
        }

        /// <summary>
        /// Revoking works on a single item only, so a selection of any other size is refused, and
        /// only its first element reaches the command.
        /// </summary>
        public bool CanRevokeCheckout(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count != 1)
            {
                return false;
            }

            return RevokeCheckoutCommand.CanExecute(pList[0]);
        }

        public async Task RevokeCheckout(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count != 1)
            {
                return;
            }

            await RevokeCheckoutCommand.ExecuteAsync(pList[0]);
        }

        /// <summary>
        /// The node is not used; the review needs only an online project and the revoke-checkout
        /// permission.
        /// </summary>
        public bool CanShowCheckoutReview(IProjectFolderNode pNode)
        {
            return Project.Online() && Project.Permissions.CanRevokeCheckout();
        }

        public void ShowCheckoutReview(IProjectFolderNode pNode)
        {
            PresentCheckoutReviewDialogCommand.Execute(pNode);
        }

        public bool CanRevertChanges(IProjectItemNode pNode)
        {
            return RevertChangesCommand.CanExecute(pNode);
        }

        public async Task RevertChanges(IProjectItemNode pNode)
        {
            await RevertChangesCommand.ExecuteAsync(pNode);
        }

        /// <summary>
        /// The path depends on the item type. A file must be checked out by the current user,
        /// writable, in PendingChanges, and pass the revise and Write-level checks. Any other item
        /// type falls back to the replace dialog command's own CanExecute.
        /// </summary>
        public bool CanReplaceFile(IProjectItemNode pItem)
        {
            if (Project is null || !Project.Online() || !EntitlementService.IsFeatureEnabled("Collaboration.AddProjectFiles"))
            {
                return false;
            }

            if (pItem is IProjectFileNode pItemFile)
            {
                return pItemFile.IsCheckedOutByMe && pItemFile.CanWrite && Project.Permissions.CanReviseFiles() && PendingChanges.Contains(pItemFile) && CheckFolderPermissions.Check(pItemFile, RESTProjectFolderPermissionLevel.Write);
            }

            return PresentReplaceFileDialogCommand.CanExecute(pItem);
        }

        public void ReplaceFile(IProjectItemNode pItem)
        {
            PresentReplaceFileDialogCommand.Execute(pItem);
        }

        public bool CanUpdateServerCopy(IProjectItemNode pItem)
        {
            return UpdateServerCopyCommand.CanExecute(pItem);
        }

        public async Task UpdateServerCopy(IProjectItemNode pItem)
        {
            await UpdateServerCopyCommand.ExecuteAsync(pItem);
        }

        public bool CanOpenProjectCopy(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            return OpenProjectCopyCommand.CanExecute(pList);
        }

        public async Task OpenProjectCopy(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return;
            }

            await OpenProjectCopyCommand.ExecuteAsync(pList);
        }

        /// <summary>
        /// Pairs each item with its parent folder as the source for a clipboard action. For
        /// example, two files in folder A become two PasteArgs, each with A as the source. A parent
        /// that is not a ProjectFolderNode is stored as null.
        /// </summary>
        private IList<PasteArgs> ConvertToPasteArgsList(IList<IProjectItemNode> pList)
        {
            List<PasteArgs> pasteArgsList = new List<PasteArgs>();

            foreach (IProjectItemNode i in pList)
            {
                pasteArgsList.Add(new PasteArgs(i.Parent as ProjectFolderNode, i));
            }

            return pasteArgsList;
        }

        /// <summary>
        /// Cut and Copy both build a new argument list on each call, once for the check and again
        /// for the action, from the same selection.
        /// </summary>
        public bool CanCut(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            return CutItemCommandCanExecute(ConvertToPasteArgsList(pList));
        }

        public void Cut(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return;
            }

            CutItemCommand.Execute(ConvertToPasteArgsList(pList));
        }

        public bool CanCopy(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            return CopyItemCommandCanExecute(ConvertToPasteArgsList(pList));
        }

        public void Copy(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return;
            }

            CopyItemCommand.Execute(ConvertToPasteArgsList(pList));
        }

        /// <summary>
        /// Paste targets a single folder, and the clipboard content is left to the paste command
        /// and its check.
        /// </summary>
        public bool CanPaste(IProjectFolderNode pNode)
        {
            return PasteCommandCanExecute(pNode);
        }

        public void Paste(IProjectFolderNode pNode)
        {
            PasteCommand.Execute(pNode);
        }

        /// <summary>
        /// A node that is not a ProjectFileNode reaches the check and the commands as null.
        /// </summary>
        public bool CanEditOffline(IProjectItemNode pNode)
        {
            return EditOfflineCommandCanExecute(pNode as ProjectFileNode);
        }

        /// <summary>
        /// pShowDialog chooses between the command that asks for confirmation first and the one
        /// that edits offline at once.
        /// </summary>
        public void EditOffline(IProjectItemNode pNode, bool pShowDialog)
        {
            if (pShowDialog)
            {
                EditOfflineWithConfirmationCommand.Execute(pNode as ProjectFileNode);
            }

            else
            {
                EditOfflineCommand.Execute(pNode as ProjectFileNode);
            }
        }

        public bool CanDiscardChanges(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return false;
            }

            return DiscardChangesCommandCanExecute(pList);
        }

        public void DiscardChanges(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count == 0)
            {
                return;
            }

            DiscardChangesCommand.Execute(pList);
        }

        /// <summary>
        /// Save-as needs exactly one file node and the save-files entitlement.
        /// </summary>
        public bool CanSaveAs(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count != 1)
            {
                return false;
            }

            if (pList[0] is not IProjectFileNode)
            {
                return false;
            }

            if (!EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeats the size and type checks of CanSaveAs but not the entitlement check, then hands
        /// the single file to SelviDex.
        /// </summary>
        public void SaveAs(IList<IProjectItemNode> pList)
        {
            if (pList is null || pList.Count != 1)
            {
                return;
            }

            if (pList[0] is not IProjectFileNode)
            {
                return;
            }

            SelviDex.Execute(pList[0]);
        }

        /// <summary>
        /// Tab counts are kept by StudioViewModel and keyed by the project id, so Project and its
        /// Id must be set. The decrement below undoes one increment for the same key.
        /// </summary>
        public void IncrementTabCount()
        {
            StudioViewModel.AddTabCount(Project.Id.Value);
        }

        public void DecrementTabCount()
        {
            StudioViewModel.RemoveTabCount(Project.Id.Value);
        }

        /// <summary>
        /// Returns a new list each time, so callers can change it without touching
        /// Project.Info.Sessions. The DTO objects in it are the same ones, and a missing project
        /// gives an empty list.
        /// </summary>
        public List<ProjectSessionsResponseDto> GetSessionResponseDto()
        {
            if (Project is null)
            {
                return new List<ProjectSessionsResponseDto>();
            }

            return new List<ProjectSessionsResponseDto>(Project.Info.Sessions);
        }

        /// <summary>
        /// Queues the file on the previewer shared through the studio descriptor; the cancel token
        /// is passed on unchanged.
        /// </summary>
        public Task<byte[]> GetPreview(string pLocalFileName, CancellationToken pCancelToken)
        {
            return StudioViewModel.Descriptor.PdfPreviewer.Enqueue(pLocalFileName, pCancelToken);
        }

        /// <summary>
        /// Every raise method fires its event by name through _eventManager with this view model as
        /// the sender.
        /// </summary>
        protected void RaiseNameChanged()
        {
            _eventManager.InvokeEvent(nameof(NameChanged), this, EventArgs.Empty);
        }

        protected void RaiseRefreshExecuted()
        {
            _eventManager.InvokeEvent(nameof(RefreshExecuted), this, EventArgs.Empty);
        }

        /// <summary>
        /// The optional action string travels in ActivityEventArgs and is null when the caller
        /// gives none; start and end use the same argument type.
        /// </summary>
        protected void RaiseActivityStarted(string action = null)
        {
            _eventManager.InvokeEvent(nameof(ActivityStarted), this, new ActivityEventArgs(action));
        }

        protected void RaiseActivityEnded(string action = null)
        {
            _eventManager.InvokeEvent(nameof(ActivityEnded), this, new ActivityEventArgs(action));
        }
        #region Explicit Interface Implementation

        /// <summary>
        /// These explicit members hand the view model's concrete commands to interface callers as
        /// plain ICommand, so callers only see the base command interface.
        /// </summary>
        ICommand IStudioProjectViewModel.CheckoutFileCommand => CheckoutFileCommand;

        ICommand IStudioProjectViewModel.CheckinFileCommand => CheckinFileCommand;

        ICommand IStudioProjectViewModel.UndoCheckoutFileCommand => UndoCheckoutFileCommand;

        ICommand IStudioProjectViewModel.PresentReplaceFileDialogCommand => PresentReplaceFileDialogCommand;

        ICommand IStudioProjectViewModel.RevertChangesCommand => RevertChangesCommand;

        ICommand IStudioProjectViewModel.UpdateServerCopyCommand => UpdateServerCopyCommand;

        ICommand IStudioProjectViewModel.LaunchSettingsCommand => LaunchSettingsCommand;

        ICommand IStudioProjectViewModel.SyncProjectFilesCommand => SyncProjectFilesCommand;

        ICommand IStudioProjectViewModel.SetSyncIncludeCommand => SetSyncIncludeCommand;

        ICommand IStudioProjectViewModel.RefreshProjectCommand => RefreshProjectCommand;

        ICommand IStudioProjectViewModel.InviteAttendeesCommand => InviteAttendeesCommand;

        ICommand IStudioProjectViewModel.PresentAvailableSessionsDialogCommand => PresentAvailableSessionsDialogCommand;

        ICommand IStudioProjectViewModel.RetryUploadFilesCommand => RetryUploadFilesCommand;

        /// <summary>
        /// The URL goes unchanged to the LaunchWebTab delegate on the studio descriptor.
        /// </summary>
        public void OpenWebPage(string pUrl)
        {
            StudioViewModel.Descriptor.LaunchWebTab.Invoke(pUrl);
        }
        #endregion
    }
}
