/*
 * Lets a user discard pending or conflicting edits, check files into new or existing collaboration
 * sessions, and run related project-tree tasks: file selection dialogs, folder refresh, downloads,
 * uploads, local file attributes and properties dialogs. Command handlers come in
 * CanExecute/Execute pairs, and the CanExecute side first requires an online project and any
 * needed entitlement flags. A command argument can be a single node, a URI string or a list of
 * nodes; list arguments are turned into IProjectItemNode lists by GetIProjectItemNodeList.
 * Discarding resolves each target to the conflicted node in PendingChanges, reverts it through a
 * rogue-edit wrapper, and then restores a plain project copy in the repository and the file tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Mirilix.Core.Application.Applications;
using Mirilix.Core.Application.Applications.Viewer;
using Mirilix.Core.Application.Filters;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels.Studio.Annotations;
using Mirilix.Core.Application.ViewModels.Studio.DocumentProperties;
using Mirilix.Core.Application.ViewModels.Studio.Utils.Extensions;
using Mirilix.Core.Application.ViewModels.Utilities;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics.Datatypes;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger.events;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Features;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Resources;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.Studio.Exceptions;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Fonts;
using Mirilix.Models.Utilities.State;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Annotations;
using Mirilix.Revu.Model.Core.Annotations.Common;
using Mirilix.Revu.Model.Core.Documents;
using Mirilix.Revu.Model.Core.MarkupHistory;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Annotations;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.ConflictResolution;
using Mirilix.Revu.ViewModel.Core.Studio.ConflictResolution.ObservedFiles;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Api;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Annotations;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Links;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Sessions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.States;
using Mirilix.Revu.ViewModel.Core.Studio.Permissions;
using Mirilix.Revu.ViewModel.Core.Studio.ProjectItems;
using Mirilix.Revu.ViewModel.Core.Studio.Utils;
using Mirilix.Revu.ViewModel.Core.Studio.Utils.Extensions;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.Session.DTOs.v1;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.Sessions.Notification;
using Mirilix.Studio.API.Client.Model.Sessions.States;
using Mirilix.Studio.API.Client.Model.Sessions.Timeline;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.SDK.Sessions.States;
using Markup = Mirilix.Revu.ViewModel.Core.Annotations.Markup;


namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Gets the File Node based on the path.
        /// </summary>
        /// <param name="pPath">Project File Node Uri path.</param>
        /// <returns>Project File Node if found and is in conflict</returns>
        private IProjectFileNode GetConflictNodeFromPendingChangeList(string pPath)
        {
            // First throws when no pending change matches, so a missing entry ends in the catch
            // block and is logged as a warning; it does not propagate.
            try
            {
                IProjectFileNode node = PendingChanges.First(x => (x.ProjectFile != null &&
                                                        x.ProjectFile.Info.Path == pPath));

                // A matching node that is not in conflict is treated as not found, so the caller
                // gets null just as when no entry matches.
                if (node is not null && node.IsInConflict)
                {
                    return node;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged only if Project is set, and the method then returns null
                // either way.
                Project?.Logger.WarnException(
                    $"GetConflictNodeFromPendingChangeList by path failed: {pPath}", ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the File Node based on the id.
        /// </summary>
        /// <param name="pID">Project File Node id.</param>
        /// <returns>Project File Node if found and is in conflict</returns>
        private IProjectFileNode GetConflictNodeFromPendingChangeList(int pID)
        {
            try
            {
                // Unlike the path overload, this matches on the node's own Id, but it still skips
                // entries whose ProjectFile is null.
                IProjectFileNode node = PendingChanges.First(x => (x.ProjectFile != null &&
                                                        x.Id == pID));

                if (node is not null && node.IsInConflict)
                {
                    return node;
                }
            }
            catch (Exception ex)
            {
                Project?.Logger.WarnException($"GetConflictNodeFromPendingChangeList by id failed {pID}", ex);
            }

            return null;
        }

        /// <summary>
        /// Discard is offered only for nodes that are rogue edits or in conflict. The argument is
        /// resolved to such a node from a node list, a file-tree node or a pending-changes URI
        /// string.
        /// </summary>
        public bool DiscardChangesCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
            {
                return false;
            }

            // A list argument is handed to CanExecuteAll with this same method as the per-item
            // check, so each element goes through the single-node branches below.
            List<IProjectItemNode> list = GetIProjectItemNodeList(pObject);
            if (list != null)
            {
                return CanExecuteAll(list, DiscardChangesCommandCanExecute);
            }

            IProjectFileNode node = null;

            // DiscardChanges can be invoked from either the File Tree or the Pending Changes Tree
            if (pObject is ProjectFileNode)
            {
                // If call came from File Tree we look the node up in the File Tree first
                node = FileTree.GetFileNodeForId((pObject as ProjectFileNode).Id, FileTree.RootNode);
                // Check if we already have the File Node from the File Tree
                if (node is null)
                {
                    // If not, we need to find the node in the pending changes list
                    ProjectFileNode pfNode = pObject as ProjectFileNode;
                    // A file-tree node can be missing from the tree while a conflicted copy with
                    // the same Id still sits in the pending changes list.
                    node = GetConflictNodeFromPendingChangeList(pfNode.Id);
                }
                // In case we found no file at all, we use the original file node
                if (node is null)
                {
                    // Falling back to the argument itself keeps its own IsRogueEdit/IsInConflict
                    // flags as the basis of the final check.
                    node = pObject as ProjectFileNode;
                }
            }
            else if (pObject is string)
            {
                // Called from Pending Changes Tree via URI
                node = GetFileNodeFromUri(pObject as string);
                // If we still didn't find a matching node ... look for it in the pendings change list
                if (node is null)
                {
                    // Check history item case (History item links are not in the Project Filetree)
                    string path = GetProjectFilePathFromUri(pObject as string);
                    // The path lookup returns only conflicted nodes, so a history link whose file
                    // is not in conflict ends with node null and the command is disabled.
                    node = GetConflictNodeFromPendingChangeList(path);
                }
            }

            if (node is null)
            {
                return false;
            }

            // Finally we can check for the correct flags and allow discard changes accordingly
            return node.IsRogueEdit || node.IsInConflict;
        }

        /// <summary>
        /// Confirms with the user, gathers the target nodes, discards each file node, and then
        /// refreshes the tree binding and the project cache. Any exception is logged and not
        /// rethrown, so a failure partway leaves the earlier items already discarded.
        /// </summary>
        private async Task DiscardChangesCommandExecute(object pArgs)
        {
            try
            {
                bool continueDiscardChanges = false;
                // continueDiscardChanges is read right after this call, so the discard goes ahead
                // only if the Yes callback ran before PresentYesNoDialog returned.
                DialogService.PresentYesNoDialog(
                    CoreLoc.Regional.StrMirilixRevu64,
                    CoreLoc.Translated.StrConfirmDiscardChanges,
                    () =>
                    {
                        continueDiscardChanges = true;
                    }, YesNoDialogType.DismissAlert);

                if (!continueDiscardChanges) return;

                // A list argument supplies the items. For a single node or URI a new list is made
                // and that one item is added.
                List<IProjectItemNode> items = GetIProjectItemNodeList(pArgs);
                if (items == null)
                {
                    items = new List<IProjectItemNode>();
                }

                if (pArgs is ProjectFileNode)
                {
                    items.Add(pArgs as ProjectFileNode);
                }
                else if (pArgs is string)
                {
                    // Same resolution as in the CanExecute handler: the file tree first, then the
                    // conflicted entry in pending changes for history links. An unresolved URI
                    // adds null, which the type check in the loop skips.
                    IProjectFileNode nodeFile = GetFileNodeFromUri(pArgs as string);
                    if (nodeFile is null)
                    {
                        // Check history item case (History item links are not in the Project Filetree)
                        string path = GetProjectFilePathFromUri(pArgs as string);
                        nodeFile = GetConflictNodeFromPendingChangeList(path);
                    }
                    items.Add(nodeFile);
                }

                // Only ProjectFileNode items are processed, so folder nodes in a mixed list are
                // skipped.
                foreach (IProjectItemNode pNodeBase in items)
                {
                    if (pNodeBase is ProjectFileNode)
                    {
                        if (pNodeBase is not ProjectFileNode pfn)
                            continue;

                        ProjectFileNode pfNode = pfn;

                        // If right-clicked node is conflict, switch with actual conflicted file
                        if (pfNode.IsInConflict)
                        {
                            // A conflicted tree node is swapped for the pending-changes node with
                            // the same file Id, so the discard acts on the conflicted copy and not
                            // on the tree entry.
                            if (GetConflictNodeFromPendingChangeList(pfNode.ProjectFile.Info.Id.Value) is ProjectFileNode pfConflictNode)
                            {
                                pfNode = pfConflictNode;
                            }
                        }

                        // After the discard the file-tree node for the same Id is looked up again,
                        // because pfNode may be the pending-changes instance and not the one shown
                        // in the tree.
                        await DiscardChanges(pfNode);
                        // Make sure node is no longer marked as a conflict:
                        IProjectFileNode fileNode = FileTree.GetFileNodeForId(pfNode.ProjectFile.Info.Id.Value, FileTree.RootNode);
                        if (fileNode is ProjectFileNode node)
                        {
                            node.IsInConflict = false;
                        }
                    }
                }

                // Raising the FileTree change lets bindings pick up the cleared flags before the
                // cache is refreshed.
                NotifyPropertyChanged(nameof(FileTree));
                await Project.UpdateCache();
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception discarding changes in studio project.", ex);
            }
        }

        /// <summary>
        /// Reverts one file: ensures it is wrapped as a rogue edit, closes any open working copy,
        /// discards through that wrapper, drops it from pending changes, clears both flags, and
        /// swaps in a fresh project copy. Null input is ignored.
        /// </summary>
        private async Task DiscardChanges(ProjectFileNode pNode)
        {
            if (pNode is null) return;
            // DiscardChanges is called on pNode.ProjectFile, so a file that is not already a rogue
            // edit is first wrapped by the factory as one built from the same Info.
            if (pNode.ProjectFile is not StudioProjectFileRogueEdit)
            {
                pNode.ProjectFile = _project.ProjectItemFactory.GetRogueEdit(_project, _project.Connection, pNode.ProjectFile.Info);
            }
            // The working copy is closed before the discard runs, so an open viewer is not left on
            // the file being reverted.
            await CloseWorkingCopy(pNode); // If file is working copy, call close on viewer
            await pNode.ProjectFile.DiscardChanges();

            // The pending change is removed by the file's Id, cast to int from the Info Id.
            Project.PendingChanges.RemoveById((int)pNode.ProjectFile.Info.Id);

            // Now node is a ProjectFileTreeViewItem ... and no longer rogueEdit or in conflict
            pNode.IsInConflict = false;
            pNode.IsRogueEdit = false;
            // The new project copy is built from the same Info, so the node keeps its path and Id
            // while losing the rogue-edit wrapper.
            pNode.ProjectFile = _project.ProjectItemFactory.GetProjectCopy(_project, _project.Connection, pNode.ProjectFile.Info);

            // Only update tree node if the node still exist. (custom collaborator could have deleted the file before discard)
            StudioProjectItemId projectProjectItemId = new StudioProjectItemId(Project.Info.Id, pNode.Id);

            // Repository and tree updates run only while the repository still holds this
            // project/item Id pair. Otherwise the node has been reset but nothing else is touched.
            if (_project.FileRepository.GetById(projectProjectItemId) != null)
            {
                _project.FileRepository.AddOrUpdate(pNode.ProjectFile, null);
                string path = await pNode.ProjectFile.GetWorkingCopyPath();
                // The tree node is found by the new copy's working-copy path and gets the same
                // cleared flags and file object, so it matches pNode even when the two are
                // different instances.
                IProjectFileNode modelNode = await FileTree.GetFileNodeForPath(path, FileTree.RootNode);
                if (modelNode != null)
                {
                    modelNode.IsInConflict = false;
                    modelNode.IsRogueEdit = false;
                    modelNode.ProjectFile = pNode.ProjectFile;
                }
            }
        }

        /// <summary>
        /// A node may join a session only when the project is online, the AddSessionFiles feature
        /// is on, the node is available, writable, session-capable, neither in conflict nor a rogue
        /// edit, is a PDF, and its folder grants ReadWrite.
        /// </summary>
        private bool CanAddNodeToSession(IProjectFileNode node)
        {
            if (Project == null || !Project.Online())
                return false;

            if (node == null || !EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles"))
                return false;
            if (node.IsAvailable && !node.IsInConflict && !node.IsRogueEdit && node.CanCreateSession && node.CanWrite)
            {
                // The extension is lowercased before the compare, so "Plan.PDF" gives ".pdf" and
                // passes, while "plan.dwg" or a name with no extension (empty string) fails.
                string fileExtension = Path.GetExtension(node.ProjectFile.Info.Path).ToLower();
                const string onlyAllowedPendingChangeSessionFileExtension = ".pdf";
                bool isPDF = fileExtension == onlyAllowedPendingChangeSessionFileExtension;
                if (isPDF && CheckFolderPermissions.Check(node, RESTProjectFolderPermissionLevel.ReadWrite))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Requires both the CheckInCheckOut and AddSessionFiles entitlements. A list of args goes
        /// through CanExecuteAll with this method as the per-item check, a single args object
        /// checks its FileNode, and any other argument type returns false.
        /// </summary>
        private bool CheckoutProjectFileToSessionCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
                return false;

            if (!this.EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut") ||
                !this.EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles"))
                return false;

            if (pObject is List<CheckoutProjectFileToSessionArgs> argsList)
            {
                return this.CanExecuteAll<CheckoutProjectFileToSessionArgs>(argsList, CheckoutProjectFileToSessionCanExecute);
            }
            else if(pObject is CheckoutProjectFileToSessionArgs)
            {
                CheckoutProjectFileToSessionArgs args = pObject as CheckoutProjectFileToSessionArgs;
                return this.CanAddNodeToSession(args.FileNode);
            }
            return false;
        }

        /// <summary>
        /// Creates a restricted, version 2 session with all notifications, joins it as the current
        /// user, applies default permissions, links it to the project and reloads the user's
        /// projects. Returns null if creation fails or no session is active after the join.
        /// </summary>
        private async Task<StudioSession> SetupSessionForProject(string pSessionName, IStudioProject pProject, AnalyticsEventAccumulator pEventAccumulator)
        {
            SessionCreateDto dto = new SessionCreateDto
            {
                Version = 2,
                Name = pSessionName,
                Type = SessionModeType.Restricted,
                Notification = SessionNotificationType.all
            };

            StudioSessionInfo session = await this.StudioViewModel.CreateSession(dto);

            if (session == null)
            {
                // Only the creation failure is recorded in the analytics accumulator. A missing
                // session after joining returns null without an entry.
                pEventAccumulator.Add("exception", "unknown_error");
                return null;
            }

            // dto.Type is set to Restricted above, so this always records "yes".
            pEventAccumulator.Add("restricted",
                (dto.Type == SessionModeType.Restricted) ? "yes" : "no");

            await this.StudioViewModel.JoinStudioSession(session.Id, this.StudioViewModel.StudioUser, pEventAccumulator: pEventAccumulator);

            // The joined session is read back from SessionViewModel, not from the join call, so it
            // relies on JoinStudioSession having set that property.
            StudioSession studioSession = StudioViewModel.SessionViewModel.Session;

            if (studioSession == null)
            {
                return null;
            }

            // Permissions are set before the session is linked to the project, and the user's
            // projects are reloaded last so the new link shows up.
            SessionPermissions permissions = await studioSession.GetPermissionsManager();
            await SetDefaultPermissions(permissions);
            await pProject.LinkSessionToProject(studioSession);
            await this.StudioViewModel.StudioUser.GetProjects();

            return studioSession;
        }

        /// <summary>
        /// Every global permission is updated. GeneralStampFile, AnyStampFile, BlankPage and
        /// DesignMode are granted, and every other type, ShareFeed included, is set to Follow.
        /// </summary>
        private async Task SetDefaultPermissions(SessionPermissions pPermissions)
        {
            foreach (SessionPermission permission in pPermissions.GlobalPermissions)
            {
                RESTPermissionSetting setting = RESTPermissionSetting.Follow;
                switch (permission.Type)
                {
                    case SessionPermissionType.GeneralStampFile:
                        setting = RESTPermissionSetting.Grant;
                        break;
                    case SessionPermissionType.AnyStampFile:
                        setting = RESTPermissionSetting.Grant;
                        break;
                    case SessionPermissionType.BlankPage:
                        setting = RESTPermissionSetting.Grant;
                        break;
                    case SessionPermissionType.DesignMode:
                        setting = RESTPermissionSetting.Grant;
                        break;
                    case SessionPermissionType.ShareFeed:
                        setting = RESTPermissionSetting.Follow;
                        break;
                }

                // Updates run one after another, awaited in order. A failing update ends the loop
                // and leaves later permissions unchanged.
                await permission.Update(setting);
            }
        }
       
        /// <summary>
        /// Joins the session named by the args, then refreshes it. A StudioException is shown to
        /// the user as an error message, and any other exception is only logged.
        /// </summary>
        private async Task JoinSessionExecute(object pObject)
        {
            try
            {
                JoinSessionArgs args = pObject as JoinSessionArgs;
                await this.StudioViewModel.JoinStudioSession(args.SessionID, this.StudioViewModel.StudioUser);
                this.StudioViewModel.SessionViewModel.Session.Refresh();
            }
            catch (StudioException ex)
            {
                await this.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception joining studio project session.", ex);
            }
        }

        /// <summary>
        /// Same entitlement and list handling as the checkout check, and the target session must
        /// also have a status of SessionHasActivity.None.
        /// </summary>
        private bool AddToExistingSessionCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
                return false;

            if (!this.EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut") ||
                !this.EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles"))
                return false;
            
            if (pObject is List<AddToExistingSessionArgs> existingSessionArgsList)
            {
                return this.CanExecuteAll<AddToExistingSessionArgs>(existingSessionArgsList, AddToExistingSessionCanExecute);
            }
            else if(pObject is AddToExistingSessionArgs)
            {
                AddToExistingSessionArgs args = pObject as AddToExistingSessionArgs;
                return args.FileNode != null && args.SessionsResponseDto != null
                    && CanAddNodeToSession(args.FileNode) && args.SessionsResponseDto.Status == SessionHasActivity.None;
            }
            return false;
        }

        /// <summary>
        /// Opens a multi-select picker over the whole file tree that accepts only PDF file nodes.
        /// </summary>
        public SelectProjectFileNodesEventArgs SelectProjectDocumentsToDrawings()
        {
            return SelectProjectFileNodes(true, (x) =>
                x is IProjectFileNode fileNode && fileNode.IsPDF);
        }

        /// <summary>
        /// Opens a single-select picker in which every item passes the filter.
        /// </summary>
        public SelectProjectFileNodesEventArgs SelectDocumentLink()
        {
            return SelectProjectFileNodes(false, (x) => true);
        }

        /// <summary>
        /// Shows the picker modally over the tree root and bundles the dialog result with the
        /// folder the user ended in and the files they chose.
        /// </summary>
        private SelectProjectFileNodesEventArgs SelectProjectFileNodes(bool pIsMultiSelect,
            Func<IProjectItemNode, bool> pFileFilter)
        {
            SelectProjectItemsViewModel vm = new SelectProjectItemsViewModel(
                        FileTree.RootNode,
                        pIsMultiSelect, pFileFilter
                        );
            return new SelectProjectFileNodesEventArgs(
                        vm.DialogService.ShowModal(vm),
                        vm.CurrentDir.FolderNode,
                        vm.SelectedFiles
                    );
        }

        /// <summary>
        /// Builds a session listing for this project and shows it. An exception from building or
        /// showing it is logged and not rethrown.
        /// </summary>
        private void PresentAvailableSessionDialogCommandExecute(object pObject)
        {
            try
            {
                this.DialogService.PresentAvailableSessionDialog(
                    new SessionListingViewModel(this.StudioViewModel, this.Project));
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project available sessions dialog.", ex);
            }
        }

        private bool PresentAvailableSessionDialogCommandCanExecute(object pObject)
        {
            return this.StudioViewModel.Descriptor.ShowSessionsEnabled;
        }

        private void PresentPermissionDeniedDialogCommandExecute(object obj)
        {
            DialogService.PresentMessage(CoreLoc.Translated.ErrStrPermissionDenied, DialogMessageEnum.Warn);
        }

        /// <summary>
        /// Expands the node in the model if needed and then raises ExpandFolder on the main thread
        /// through MainThreadInvoker, so UI handlers run there. Without subscribers only the model
        /// is expanded.
        /// </summary>
        public void ExpandFolderAndUpdateUI(IProjectFolderNode pFolderNode, bool pKeepCollapesedInUI)
        {
            if (!pFolderNode.IsExpanded)
            {
                pFolderNode.Expand();
            }

            if (this.ExpandFolder != null)
            {
                this.StudioViewModel.Descriptor.MainThreadInvoker(() =>
                {
                    // Propagate folder expanded event
                    this.ExpandFolder(pFolderNode.Id, pKeepCollapesedInUI);
                });
            }
        }


        /// <summary>
        /// Downloads the node's file to pTempFileName on a worker task and shows a progress dialog
        /// while it runs. Returns true only when it finishes without an exception or cancellation.
        /// A caller-supplied progress model is reused, and otherwise one is made that closes when
        /// finished.
        /// </summary>
        public async Task<bool> DownloadWithAlternatePath(IProjectFileNode pFileNode, string pTempFileName, StudioProgressViewModel pProgressViewModel)
        {
            StudioProgressViewModel progressViewModel = pProgressViewModel;

            if (progressViewModel == null)
            {
                progressViewModel = new StudioProgressViewModel(this.StudioViewModel);
                progressViewModel.Title = CoreLoc.Translated.StrDownloading;
                progressViewModel.CloseOnFinish = true;
            }

            string downloadTarget = pTempFileName;

            try
            {
                Task task = Task.Run(async () =>
                {
                    await DownloadFile(downloadTarget, pFileNode.ProjectFile, progressViewModel, node: pFileNode.Label);

                    // On cancellation the partly written target is deleted, so no incomplete file
                    // is left at the temp path.
                    if (progressViewModel.CancellationTokenSource.IsCancellationRequested)
                    {
                        FileDelete(downloadTarget);

                        progressViewModel.Finished = true;
                    }
                    else
                    {
                        progressViewModel.Finished = true;
                    }
                });

                // The dialog is shown only if the task is still running at this point and the
                // progress model does not ask to hide it, so a quick download never opens it.
                if (task.IsCompleted == false && progressViewModel.HideDialog == false)
                {
                    this.StudioViewModel.Descriptor.DialogService.PresentProgressDialog(progressViewModel);
                }

                await task;
            }
            catch (Exception)
            {
                // A failed download also removes the target and marks progress finished, so an
                // open dialog can close.
                FileDelete(downloadTarget);
                progressViewModel.Finished = true;

                return false;
            }

            if (progressViewModel.CancellationTokenSource.IsCancellationRequested) // CancellationTokenSource is disposed after IsCancellationRequest
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads the first path in the args into the given parent folder, then refreshes the tree
        /// binding and the cache. Returns null for null args and otherwise the uploaded node from
        /// the upload task.
        /// </summary>
        public async Task<IProjectFileNode> UploadNewDocument(AddProjectFilesArgs pNewFileArgs)
        {
            if (pNewFileArgs == null)
                return null;

            StudioProgressViewModel progressViewModel = new StudioProgressViewModel(this.StudioViewModel);
            progressViewModel.Title = CoreLoc.Translated.StrUploadingDot3X;
            progressViewModel.CloseOnFinish = true;

            // Only the first entry of Paths is uploaded, and an empty list passes null.
            // deleteAfterUpload is set to true for this upload.
            Task<IProjectFileNode> uploadTask = UploadFile(pNewFileArgs.Paths.FirstOrDefault(), 
                                                              pNewFileArgs.Parent, 
                                                              progressViewModel, 
                                                              deleteAfterUpload: true);
            // The progress dialog is shown only if the upload has not already finished
            // synchronously.
            if (uploadTask.IsCompleted == false)
            {
                this.DialogService.PresentProgressDialog(progressViewModel);
            }

            await uploadTask;
            NotifyPropertyChanged(nameof(FileTree));
            await Project.UpdateCache();

            return uploadTask.Result;
        }

        /// <summary>
        /// Makes the file read only
        /// </summary>
        /// <param name="pPath">The p path.</param>
        public static void SetFileToReadOnly(string pPath)
        {
            if (System.IO.File.Exists(pPath))
            {
                // SetAttributes replaces all attributes, so any other flags on the file are
                // cleared as well.
                System.IO.File.SetAttributes(pPath, FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Makes the file read-write.
        /// </summary>
        /// <param name="pPath">The path.</param>
        public static void SetFileToNormal(string pPath)
        {
            if (System.IO.File.Exists(pPath))
            {
                // Normal clears every attribute, read-only included. Missing files are ignored
                // here as in the other helpers.
                System.IO.File.SetAttributes(pPath, FileAttributes.Normal);
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="pPath">The path.</param>
        public static void FileDelete(string pPath)
        {
            if (System.IO.File.Exists(pPath))
            {
                // Read-only is cleared first because File.Delete throws on a read-only file, as
                // the copies marked by SetFileToReadOnly would be.
                System.IO.File.SetAttributes(pPath, FileAttributes.Normal);
                System.IO.File.Delete(pPath);
            }
        }

        /// <summary>
        /// Refreshes one folder level from the server and then rebuilds its child nodes without
        /// going into subfolders.
        /// </summary>
        public async Task GetLatestFolderContent(IProjectFolderNode pFolderNode, bool pKeepFolderExpanded = false)
        {
            // Expand folders if empty or has a dummy child (0 items)
            // Always expand otherwise we will not get the flag for the update icon if folder is not expanded
            if (pFolderNode.HasDummyChild || pFolderNode.IsEmpty || !pFolderNode.IsExpanded)
            {
                // Per the comment above, folders that are collapsed, empty or only hold a
                // placeholder are expanded first so the update flags get computed.
                pFolderNode.Expand();
            }

            // Update folder content
            await pFolderNode.ProjectFolder.GetContents(withRecursive: false);
            await pFolderNode.UpdateContents(includeSubFolders: false);
        }

        /// <summary>
        /// Reports whether the node's project copy exists on local disk. It returns false when the
        /// node's view model has no project or file tree.
        /// </summary>
        public async Task<bool> ProjectCopyReady(IProjectFileNode pFileNode)
        {
            if (pFileNode.ViewModel.Project == null || pFileNode.ViewModel.FileTree == null)
            {
                return false;
            }

            string copyPath = await pFileNode.ProjectFile.GetProjectCopyPath();
            return File.Exists(copyPath);
        }        

        /// <summary>
        /// Converts either list shape used by the trees into an IProjectItemNode list. Any other
        /// argument, a single node included, gives null, which callers use to fall through to
        /// single-item handling.
        /// </summary>
        private List<IProjectItemNode> GetIProjectItemNodeList(object pObject)
        {
            List<IProjectItemNode> list = null;

            if (pObject is List<ProjectFileTreeViewItem>)
            {
                list = (pObject as List<ProjectFileTreeViewItem>).ConvertAll((x) => x as IProjectItemNode);
            }
            else if (pObject is List<IProjectItemNode>)
            {
                list = (pObject as List<IProjectItemNode>);
            }

            return list;
        }

        /// <summary>
        /// An empty or null list returns false without consulting the command. CheckIn and Checkout
        /// below also do nothing for such a list.
        /// </summary>
        public bool CanCheckout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return false;
            }

            return this.CheckoutFileCommand.CanExecute(pList);
        }

        public async Task Checkout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return;
            }

            await this.CheckoutFileCommand.ExecuteAsync(pList);
        }

        public bool CanCheckIn(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return false;
            }

            return this.CheckinFileCommand.CanExecute(pList);
        }

        public async Task CheckIn(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return;
            }

            await this.CheckinFileCommand.ExecuteAsync(pList);
        }

        public bool CanPaste()
        {
            return this.PasteCommand.CanExecute(null);
        }

        /// <summary>
        /// Folders always qualify. A file qualifies only if the repository knows it both by its
        /// path and by its project/item Id pair.
        /// </summary>
        public bool CanShowProperties(IProjectItemNode pNode)
        {
            if (pNode == null)
            {
                return false;
            }

            if (pNode is ProjectFolderNode)
            {
                return true;
            }

            if (pNode is ProjectFileNode pfnNode)
            {
                bool hasFileInfo = Project.FileRepository.GetByPath((pNode as ProjectFileNode).ProjectFile.Info.Path) != null;
                bool hasFileItemId = Project.FileRepository.GetById(new StudioProjectItemId(Project.Info.Id, pfnNode.Id)) != null;

                return hasFileInfo && hasFileItemId;
            }

            return false;
        }

        /// <summary>
        /// Files and folders get their own properties args. Any other node type, or null, shows no
        /// dialog.
        /// </summary>
        public void ShowProperties(IProjectItemNode pNode)
        {
            PropertiesArgs args = null;

            if (pNode is ProjectFileNode)
            {
                args = new FilePropertiesArgs(pNode);
            }
            else if (pNode is ProjectFolderNode)
            {
                args = new FolderPropertiesArgs(pNode);
            }

            if (args != null)
            {
                ProjectDocumentPropertiesViewModel projectDocumentPropertiesViewModel = new ProjectDocumentPropertiesViewModel(this.StudioViewModel, args);
                this.DialogService.PresentProjectDocumentPropertiesDialog(projectDocumentPropertiesViewModel);
            }
        }
    }
}
