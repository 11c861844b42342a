/*
 * Discards local edits and conflicts on project files, decides whether files can be put into
 * Studio sessions and sets such sessions up, sends PDF documents to the drawings service and opens
 * drawing sheets, and runs downloads and uploads behind a progress dialog. Several can-execute
 * checks take either one argument object or a list, and a list is checked by calling the same
 * method for each item through CanExecuteAll. A node is looked up first in the file tree and then
 * in the project's pending-change list. Discarding turns the node's file into a rogue edit,
 * discards it, drops the pending change, then swaps in a project copy and writes it to the local
 * file repository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Linq;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Signature;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Core.Application.StudioRemote.Drawings;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using static Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Windows.Dialogs.Studio;
using System.Threading;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Projects.ProjectItems;
using Mirilix.Core.Entitlement;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using SessionCreateDto = Mirilix.Studio.API.Model.SessionCreateDto;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {

        #region commands

        #region file/folder commands 

        /// <summary>
        /// Returns the pending change whose file path equals pPath, but only when it is marked in
        /// conflict; a matching node that is not in conflict gives null. First throws when nothing
        /// matches, so that case ends in the catch, which logs a warning and also returns null.
        /// </summary>
        private IProjectFileNode GetConflictNodeFromPendingChangeList(string pPath)
        {
            try
            {
                var tempConflictedNode = PendingChanges.First(sp => sp.ProjectFile != null && sp.ProjectFile.Info.Path == pPath);
                if (tempConflictedNode != null && tempConflictedNode.IsInConflict)
                {
                    return tempConflictedNode;
                }
            }
            catch (Exception PendingChangeException)
            {
                Project?.Logger.WarnException(@"GetConflictNodeFromPendingChangeList by path failed: " + pPath, PendingChangeException);
            }
            return null;
        }

        /// <summary>
        /// Same lookup as the path overload, keyed by node Id instead. An entry must also have a
        /// non-null ProjectFile to match.
        /// </summary>
        private IProjectFileNode GetConflictNodeFromPendingChangeList(int pID)
        {
            try
            {
                var tempConflictedNode = PendingChanges.First(sp => sp.ProjectFile != null && sp.Id == pID);
                if (tempConflictedNode != null && tempConflictedNode.IsInConflict)
                {
                    return tempConflictedNode;
                }
            }
            catch (Exception PendingChangeException)
            {
                Project?.Logger.WarnException(string.Format(@"GetConflictNodeFromPendingChangeList by id failed {0}", pID), PendingChangeException);
            }
            return null;
        }

        #region Check in / Check out

        /// <summary>
        /// Enabled only while the project is online. The argument is either a node list (each item
        /// checked by recursion), a ProjectFileNode or a URI string. The result is true when the
        /// resolved node is a rogue edit or in conflict, and false for any other argument type.
        /// </summary>
        public bool DiscardChangesCommandCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
            {
                return false;
            }

            var list = GetIProjectItemNodeList(pObject);
            if (list != null)
            {
                return CanExecuteAll(list, DiscardChangesCommandCanExecute);
            }

            IProjectFileNode fileNodeCheck = null;
            if (pObject is ProjectFileNode)
            {
                // The tree's own node for the same Id comes first, as its flags are the ones
                // shown. If the tree lacks that Id, the conflicted pending change is tried, and
                // last the passed node itself is used.
                fileNodeCheck = FileTree.GetFileNodeForId((pObject as ProjectFileNode).Id, FileTree.RootNode);
                if (fileNodeCheck == null)
                {
                    var uiNode = pObject as ProjectFileNode;
                    fileNodeCheck = GetConflictNodeFromPendingChangeList(uiNode.Id);
                }

                if (fileNodeCheck == null)
                {
                    fileNodeCheck = pObject as ProjectFileNode;
                }
            }
            else if (pObject is string)
            {
                // For a URI, the tree node is tried first; failing that, the URI is mapped to a
                // project path and looked up among conflicted pending changes.
                fileNodeCheck = GetFileNodeFromUri(pObject as string);
                if (fileNodeCheck == null)
                {
                    var path = GetProjectFilePathFromUri(pObject as string);
                    fileNodeCheck = GetConflictNodeFromPendingChangeList(path);
                }
            }

            if (fileNodeCheck == null)
            {
                return false;
            }

            return fileNodeCheck.IsRogueEdit || fileNodeCheck.IsInConflict;
        }

        private async Task DiscardChangesCommandExecute(object pArgs)
        {
            try
            {
                bool continueDiscardChanges = false;
                // The Yes action only sets a flag, and the flag is read as soon as
                // PresentYesNoDialog returns. So the discard goes ahead only when the Yes callback
                // ran before the call returned.
                DialogService.PresentYesNoDialog(
                    Mirilix.Core.Localization.CoreLoc.Regional.StrMirilixRevu64,
                    Mirilix.Core.Localization.CoreLoc.Translated.StrConfirmDiscardChanges,
                    () =>
                    {
                        continueDiscardChanges = true;
                    },
                    YesNoDialogType.DismissAlert,
                    true
                );

                if (!continueDiscardChanges)
                {
                    return;
                }

                // GetIProjectItemNodeList returns null for anything but its two list types, so a
                // single node or URI gets a fresh list and is added to it below.
                var list = GetIProjectItemNodeList(pArgs);
                if (list == null)
                {
                    list = new List<IProjectItemNode>();
                }

                if (pArgs is ProjectFileNode)
                {
                    list.Add(pArgs as ProjectFileNode);
                }
                else if(pArgs is string)
                {
                    var selectedNode = GetFileNodeFromUri(pArgs as string);
                    if (selectedNode == null)
                    {
                        var path = GetProjectFilePathFromUri(pArgs as string); 
                        selectedNode = GetConflictNodeFromPendingChangeList(path);
                    }
                    // selectedNode can still be null here when neither lookup found it; the loop
                    // skips it because null fails the ProjectFileNode type test.
                    list.Add(selectedNode);
                }

                // Only ProjectFileNode entries are discarded; folder nodes in a selection are
                // passed over.
                foreach (var node in list)
                {
                    if (node is ProjectFileNode)
                    {
                        var pfNode = node as ProjectFileNode;
                        if (pfNode != null)
                        {
                            if (pfNode.IsInConflict)
                            {
                                // For a conflicted node, the pending-change instance with the same
                                // file Id replaces it, so the discard acts on the node that
                                // carries the conflict.
                                var conflictedNode = GetConflictNodeFromPendingChangeList(pfNode.ProjectFile.Info.Id.Value) as ProjectFileNode;
                                if(conflictedNode!=null)
                                {
                                    pfNode = conflictedNode;
                                }
                            }

                            await DiscardChanges(pfNode);

                            // The tree's node for the same Id gets its conflict flag cleared here,
                            // since the node just discarded may be a different instance from the
                            // one displayed.
                            var nodeInUI = FileTree.GetFileNodeForId(pfNode.ProjectFile.Info.Id.Value, FileTree.RootNode);
                            if (nodeInUI is ProjectFileNode)
                            {
                                (nodeInUI as ProjectFileNode).IsInConflict = false;
                            }
                        }
                    }
                }
                // FileTree is raised as changed so bound views refresh, and the project cache is
                // updated only after every node in the list has been processed.
                NotifyPropertyChanged(nameof(FileTree));
                await Project.UpdateCache();
            }
            catch (Exception exception)
            {
                // Failures from the dialog or any discard are logged, not rethrown; files already
                // handled earlier in the loop stay discarded.
                Project?.Logger?.ErrorException(@"Exception discarding changes in studio project.", exception);
            }
        }

        /// <summary>
        /// Order matters: the file becomes a rogue edit, its working copy is closed, its changes
        /// are discarded, and only then are the pending change and the node's flags cleared.
        /// </summary>
        private async Task DiscardChanges(ProjectFileNode pNode)
        {
            if (pNode == null)
            {
                return;
            }

            // Any file object that is not a rogue edit is first rebuilt as one from the same Info,
            // so the DiscardChanges call below always goes through a rogue edit.
            if (!(pNode.ProjectFile is StudioProjectFileRogueEdit))
            {
                pNode.ProjectFile = _project.ProjectItemFactory.GetRogueEdit(_project, _project.Connection, pNode.ProjectFile.Info);
            }

            await CloseWorkingCopy(pNode);
            await pNode.ProjectFile.DiscardChanges();

            // The pending change is removed by file Id only after DiscardChanges completes; an
            // exception above leaves it in the list.
            Project.PendingChanges.RemoveById(pNode.ProjectFile.Info.Id.Value);

            pNode.IsInConflict = false;
            pNode.IsRogueEdit = false;
            // The node's file is replaced by a project copy built from the same Info, so later
            // commands see it as an ordinary project file.
            pNode.ProjectFile = _project.ProjectItemFactory.GetProjectCopy(_project, _project.Connection, pNode.ProjectFile.Info);

            // Update the local repository with the restored project copy
            var id = new StudioProjectItemId(Project.Info.Id, pNode.Id);
            var existing = _project.FileRepository.GetById(id);

            if(existing == null)
            {
                // This file has been deleted.  Don't update the local repository with a restored project copy.
                return;
            }

            // The restored copy replaces the repository entry only when the existence check above
            // found one.
            _project.FileRepository.AddOrUpdate(pNode.ProjectFile, null);

            // The tree node found by working-copy path is updated too, as it may be a separate
            // instance from pNode.
            var workingCopyPath = await pNode.ProjectFile.GetWorkingCopyPath();
            var node = await FileTree.GetFileNodeForPath(workingCopyPath, FileTree.RootNode);
            if (node != null)
            {
                node.IsInConflict = false;
                node.IsRogueEdit = false;
                node.ProjectFile = pNode.ProjectFile;
            }
        }

        /// <summary>
        /// True only when the project is online, the AddSessionFiles entitlement is on, the node is
        /// available, writable, able to create a session, not in conflict, not a rogue edit, and
        /// the folder grants Edit permission. The extension check is case-insensitive through
        /// ToLower: "Plan.PDF" gives ".pdf" and passes, "Plan.dwg" fails.
        /// </summary>
        private bool CanAddNodeToSession(IProjectFileNode node)
        {
            if (Project == null || !Project.Online() || node == null)
            {
                return false;
            }

            if (!EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles"))
                return false;

            if (node.IsAvailable &&
                !node.IsInConflict &&
                !node.IsRogueEdit &&
                node.CanCreateSession &&
                node.CanWrite)
            {
                var fileExtension = Path.GetExtension(node.ProjectFile.Info.Path).ToLower();
                if (fileExtension == ".pdf" &&
                    CheckFolderPermissions.Check(node, RESTProjectFolderPermissionLevel.Edit))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
        #region Check in / Out to/from Session
        // Checkout the project file and open it as a session
        private bool CheckoutProjectFileToSessionCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
            {
                return false;
            }

            // Both entitlement flags are required here; CanAddNodeToSession checks AddSessionFiles
            // again for each file.
            if (!EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut"))
                return false;

            if (!EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles"))
                return false;

            // A list of args is checked item by item through this same method; any other object
            // that is not a single args object gives false.
            var fileArgsList = pObject as List<CheckoutProjectFileToSessionArgs>;
            if (fileArgsList != null)
            {
                return CanExecuteAll(fileArgsList, CheckoutProjectFileToSessionCanExecute);
            }

            var fileArgs = pObject as CheckoutProjectFileToSessionArgs;
            if (fileArgs == null)
            {
                return false;
            }

            return CanAddNodeToSession(fileArgs.FileNode);
        }

        /// <summary>
        /// Creates a session with no expiry, Version 2, Type 1 and Notification 1, joins it, sets
        /// default permissions, links it to the project and reloads the user's projects. Null is
        /// returned when creation fails, after recording an unknown_error analytics entry, or when
        /// no session is current after joining. The restricted entry reads dto.Type, which is 1
        /// here, so it records "yes".
        /// </summary>
        private async Task<StudioSession> SetupSessionForProject(string pSessionName, IStudioProject pProject, AnalyticsEventAccumulator pEventAccumulator)
        {
                // create session
                var dto = new SessionCreateDto()
                {
                    ExpirationDate = null,
                    Name = pSessionName,
                    Version = 2,
                    Type = 1,
                    Notification = 1,
                };

                var sessionInfo = await this.StudioViewModel.CreateSession(dto);
                if (sessionInfo == null)
                {
                   pEventAccumulator.Add("exception", "unknown_error", false);
                    return null;
                }
                pEventAccumulator.Add("restricted", dto.Type == 1 ? "yes" : "no", false);


                // The session is read back from SessionViewModel after the join; if it is null
                // there, the method returns before permissions or linking.
                await this.StudioViewModel.JoinStudioSession(sessionInfo.Id, this.StudioViewModel.StudioUser, false, pEventAccumulator);

                // set permissions
                var session = this.StudioViewModel.SessionViewModel.Session;
                if (session == null)
                {
                    return null;
                }
                var permissions = await session.GetPermissionsManager();
                await SetDefaultPermissions(permissions);

            // link to project
                await pProject.LinkSessionToProject(session);
                // The user's project list is reloaded only after the link call has finished.
                await StudioViewModel.StudioUser.GetProjects(false);
                
              return session;
            
        }

            /// <summary>
            /// Each global permission is updated in turn, one awaited call at a time. Attend,
            /// draft, modify layers and IM get Default; Present, and any type not named in the
            /// switch, stays Off.
            /// </summary>
            private async Task SetDefaultPermissions(SessionPermissions pPermissions)
            {
                // Default permissions Can Attend, Can draft, can modify, Can IM
                foreach (var permission in pPermissions.GlobalPermissions)
                {
                    RESTPermissionSetting permissionSetting = RESTPermissionSetting.Off;

                    switch (permission.Type)
                    {
                        case SessionPermissionType.CanAttendSession:
                            permissionSetting = RESTPermissionSetting.Default;
                            break;
                        case SessionPermissionType.CanDraftInSession:
                            permissionSetting = RESTPermissionSetting.Default;
                            break;
                        case SessionPermissionType.CanModifyLayersInSession:
                            permissionSetting = RESTPermissionSetting.Default;
                            break;
                        case SessionPermissionType.CanIMInSession:
                            permissionSetting = RESTPermissionSetting.Default;
                            break;
                        case SessionPermissionType.PresentInSession:
                            permissionSetting = RESTPermissionSetting.Off;
                            break;
                    }

                    // The update is sent for Off as well, so every global permission gets an
                    // explicit setting.
                    await permission.Update(permissionSetting);
                }

            }

        #endregion
        #region Add / Join in Session
        /// <summary>
        /// A StudioException is shown to the user as an error message; any other exception is only
        /// logged.
        /// </summary>
        private async Task JoinSessionExecute(object pObject)
        {
            try
            {
                var joinSessionArgs = pObject as JoinSessionArgs;
                await this.StudioViewModel.JoinStudioSession(joinSessionArgs.SessionID, this.StudioViewModel.StudioUser, false, null);
                this.StudioViewModel.SessionViewModel.Session.Refresh();
            }
            catch (StudioException studioException)
            {
                await DialogService.PresentMessage(studioException.Message, DialogMessageEnum.Err);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException(@"Exception joining studio project session.", ex);
            }
        }

        /// <summary>
        /// Same entitlement and per-file checks as checkout to a session, plus the target session's
        /// response must be present with status Active.
        /// </summary>
        private bool AddToExistingSessionCanExecute(object pObject)
        {
            if (Project == null || !Project.Online())
            {
                return false;
            }

            if (!EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut"))
                return false;

            if (!EntitlementService.IsFeatureEnabled("Collaboration.AddSessionFiles"))
                return false;

            var addToSessionFileArgsList = pObject as List<AddToExistingSessionArgs>;
            if (addToSessionFileArgsList != null)
            {
                return CanExecuteAll(addToSessionFileArgsList, AddToExistingSessionCanExecute);
            }

            var addToSessionFileArgs = pObject as AddToExistingSessionArgs;
            if (addToSessionFileArgs == null)
            {
                return false;
            }

            return addToSessionFileArgs.FileNode != null &&
                addToSessionFileArgs.SessionsResponseDto != null &&
                this.CanAddNodeToSession(addToSessionFileArgs.FileNode) &&
                addToSessionFileArgs.SessionsResponseDto.Status == RESTSessionStatus.Active;
        }

        #endregion

        /// <summary>
        /// Opens the project picker with multi-select, listing only PDF file nodes.
        /// </summary>
        public SelectProjectFileNodesEventArgs SelectProjectDocumentsToDrawings()
        {
              return this.SelectProjectFileNodes(true, x => x is IProjectFileNode doc && doc.IsPDF);
        }

        /// <summary>
        /// False when the project or any provider along the chain is null.
        /// </summary>
        public bool IsDocumentsToDrawingsEnabled =>
            Project?.ProjectModulePermissionsProvider?.DrawingPermissions?.DocumentsToDrawings ?? false;

        public bool CanAddDocumentsToDrawings(IList<IProjectItemNode> pList)
        {
            // Only PDF documents can become drawings, and the service is reached only online.
            return Project != null && Project.Online() && !pList.IsNullOrEmpty() &&
                pList.All(x => x is IProjectFileNode doc && doc.IsPDF);
        }

        /// <summary>
        /// Non-PDF entries in a passed list are dropped. A list with none left is empty rather than
        /// null, so it goes straight to the dialog instead of the picker.
        /// </summary>
        public async Task AddDocumentsToDrawings(IList<IProjectItemNode> pList)
        {
            IEnumerable<IProjectFileNode> fileNodes = pList?.OfType<IProjectFileNode>().Where(x => x.IsPDF);

            // Without a list (the drawings tab's menu) the documents are picked from the project first.
            if (fileNodes == null)
            {
                SelectProjectFileNodesEventArgs selection = SelectProjectDocumentsToDrawings();
                if (selection.Result != BBDialogResult.OK || selection.FileNodes.IsNullOrEmpty())
                {
                    return;
                }

                fileNodes = selection.FileNodes;
            }

            var viewModel = new DocumentsToDrawingsViewModel(this, fileNodes);
            if (viewModel.DialogService.ShowModal(viewModel) != BBDialogResult.OK)
            {
                return;
            }

            // Only the documents still in their folders and within the dialog's caps are sent.
            IList<IProjectFileNode> confirmed = await viewModel.TryGetFileNodes();
            if (confirmed.IsNullOrEmpty() || Project == null)
            {
                return;
            }

            // A null client is logged as the offline case and the call ends without sending
            // anything.
            var client = Project.ServicesClientFactory?.CreateDrawings();
            if (client == null)
            {
                Project.Logger?.Error("Attempting to add documents to drawings while offline");
                return;
            }

            // Each DTO carries the file Id, name, revision and parent folder Id, all as strings.
            var dtos = confirmed.Select(x => new DocumentsToDrawingsDto(
                x.ProjectFile.Info.Id.Value.ToString(),
                x.ProjectFile.Info.Name,
                x.ProjectFile.Info.RevisionID.ToString(),
                x.ProjectFile.Info.ParentFolderId.Value.ToString())).ToList();

            try
            {
                // A failed request is logged and not rethrown, so the caller gets no sign of it.
                await client.AddDocumentsToDrawings(Project.Info.ShortGuid, Project.Info.Id.Value, dtos);
            }
            catch (Exception exception)
            {
                Project.Logger?.ErrorException(@"Exception adding documents to drawings in studio project.", exception);
            }
        }

        public bool CanOpenSheets(IDrawingItemViewModel pDrawing)
        {
            // A cached sheet opens offline; one that is not cached is downloaded, so the project must be online.
            return pDrawing?.VersionInfo != null && Project?.DrawingProvider != null &&
                (Project.Online() || Project.DrawingProvider.GetIsSheetVersionCached(pDrawing.VersionInfo));
        }

        /// <summary>
        /// The input is materialized once and then checked; null or empty gives false, otherwise
        /// every drawing must pass the single-drawing check.
        /// </summary>
        public bool CanOpenSheets(IEnumerable<IDrawingItemViewModel> pDrawings)
        {
            var drawings = pDrawings?.ToList();
            return !drawings.IsNullOrEmpty() && drawings.All(CanOpenSheets);
        }

        public async Task OpenSheet(DrawingSheetVersionInfo pSheet, IDrawingNavigationManager pNavigationManager)
        {
            if (pSheet == null)
            {
                return;
            }

            // A version that is open already is brought forward rather than opened twice.
            var openSheet = Documents.LookupRemoteDocument(pSheet.Id);
            if (openSheet != null)
            {
                Documents.Activate(openSheet);
                return;
            }

            // A sheet not yet open gets a new remote document, which is opened here.
            var drawing = new DrawingRemoteDocument(Documents, pSheet, this, pNavigationManager);
            await drawing.OpenDocument(true);
        }

        public void OpenDrawingExportResult(DrawingExportResponse pResult)
        {
            // The exported PDF opens as a document of its own.
            Documents.Open(pResult.Destination, false, out var _, CancellationToken.None);
        }

        /// <summary>
        /// Single-select picker with no filter, so any project item may be chosen.
        /// </summary>
        public SelectProjectFileNodesEventArgs SelectDocumentLink()
        {
            return SelectProjectFileNodes(false, x => true);
        }

        /// <summary>
        /// The dialog result, the folder current when it closed and the selected files are returned
        /// whatever button was used; callers test Result before using the files.
        /// </summary>
        private SelectProjectFileNodesEventArgs SelectProjectFileNodes(bool pIsMultiSelect, Func<IProjectItemNode, bool> pFileFilter)
        {

            SelectProjectItemsViewModel viewModel = new SelectProjectItemsViewModel(FileTree.RootNode, pIsMultiSelect, pFileFilter);
            var result = viewModel.DialogService.ShowModal(viewModel);
            return new SelectProjectFileNodesEventArgs(result, viewModel.CurrentDir.FolderNode, viewModel.SelectedFiles);
        }

        /// <summary>
        /// Failures while building or showing the sessions dialog are logged, not rethrown.
        /// </summary>
        private void PresentAvailableSessionDialogCommandExecute(object pObject)
        {
            try
            {
                DialogService.PresentAvailableSessionDialog(
                    new SessionListingViewModel(StudioViewModel, Project));
            }
            catch (Exception exception)
            {
                Project?.Logger?.ErrorException(@"Exception showing studio project available sessions dialog.", exception);
            }
        }
        private bool PresentAvailableSessionDialogCommandCanExecute(object pObject)
        {
            // Depends only on the descriptor flag, not on the project or the argument.
            return StudioViewModel.Descriptor.ShowSessionsEnabled;
        }

        #endregion

        private void PresentPermissionDeniedDialogCommandExecute(object obj)
        {
            DialogService.PresentMessage(CoreLoc.Translated.ErrStrPermissionDenied, DialogMessageEnum.Warn);
        }
        #region UI Interaction

        /// <summary>
        /// The model folder is expanded on the calling thread, then the ExpandFolder event is
        /// raised through the main-thread invoker with the folder Id and the keep-collapsed flag.
        /// With no subscriber, only the model is expanded.
        /// </summary>
        public void ExpandFolderAndUpdateUI(IProjectFolderNode pFolderNode, bool pKeepCollapesedInUI)
        {
            if (!pFolderNode.IsExpanded) // this needs to happen ouside of threads
            {
                pFolderNode.Expand();
            }

            if (ExpandFolder != null)
            {
                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(
                    () =>
                    {
                        ExpandFolder(pFolderNode.Id, pKeepCollapesedInUI);
                    });
            }
        }

        #endregion

        #region studio rule downloads and uploads 

        /// <summary>
        /// A progress model is created when none is passed, set to close when finished. The
        /// download runs on the thread pool; on cancel, or on any exception, the partly written
        /// file is deleted and the model marked finished. Returns false on exception or
        /// cancellation, true otherwise.
        /// </summary>
        public async Task<bool> DownloadWithAlternatePath(IProjectFileNode pFileNode, string pTempFileName, StudioProgressViewModel pProgressViewModel)
        {
            var progressViewModel = pProgressViewModel;
            if (progressViewModel == null)
            {

                progressViewModel = new StudioProgressViewModel(StudioViewModel);
                progressViewModel.Title = CoreLoc.Translated.StrDownloading;
                progressViewModel.CloseOnFinish = true;
            }

            var downloadTarget = pTempFileName;
            try
            {
                var downloadTask = Task.Run(async () =>
                {
                    await DownloadFile(downloadTarget, pFileNode.ProjectFile, progressViewModel, fileLabel: pFileNode.Label);
                    if (progressViewModel.CancellationTokenSource.IsCancellationRequested)
                    {
                        FileDelete(downloadTarget);
                        progressViewModel.Finished = true;
                        return;
                    }

                    progressViewModel.Finished = true;
                });

                // The dialog is shown only if the task has not finished yet and the model does not
                // hide it, so a download that completes very quickly never shows it.
                if (!downloadTask.IsCompleted && !progressViewModel.HideDialog)
                {
                    StudioViewModel.Descriptor.DialogService.PresentProgressDialog(progressViewModel);
                }

                await downloadTask;
            }
            catch (Exception)
            {
                FileDelete(downloadTarget);
                progressViewModel.Finished = true;
                return false;
            }

            if (progressViewModel.CancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads the project file's server copy to pPath, showing its name and the fraction transferred in the
        /// progress dialog, which also cancels it. False when the download did not complete.
        /// </summary>
        public async Task<bool> DownloadFile(string pPath, IStudioProjectFile pProjectFile, StudioProgressViewModel pProgressViewModel, string fileLabel = null)
        {
            // Without a progress model the download gets CancellationToken.None and cannot be
            // cancelled.
            var cancelToken = pProgressViewModel?.CancellationTokenSource.Token ?? CancellationToken.None;
            if (pProgressViewModel != null)
            {
                pProgressViewModel.Message(fileLabel ?? pProjectFile.Info.Name);
                pProgressViewModel.Progress = 0f;
            }

            // File.Create truncates any existing file at pPath, and the stream is disposed when
            // Download returns or throws.
            using (var stream = File.Create(pPath))
            {
                return await pProjectFile.Download(stream, cancelToken, S3Timeout, (_, e) =>
                {
                    if (pProgressViewModel != null)
                    {
                        pProgressViewModel.Progress = (float)e.Percent();
                    }
                });
            }
        }

        /// <summary>
        /// Only the first path in the args is uploaded; an empty Paths list passes null to
        /// UploadFile. After the upload, FileTree is raised as changed and the cache updated before
        /// the result is returned.
        /// </summary>
        public async Task<IProjectFileNode> UploadNewDocument(AddProjectFilesArgs pNewFileArgs)
        {
            if (pNewFileArgs == null)
            {
                return null;
            }

            var progressViewModel = new StudioProgressViewModel(StudioViewModel);
            progressViewModel.Title = CoreLoc.Translated.StrUploadingDot3X;
            progressViewModel.CloseOnFinish = true;
            var uploadTask = UploadFile(pNewFileArgs.Paths.FirstOrDefault(), pNewFileArgs.Parent, progressViewModel, true);

            // The progress dialog is shown only if the upload task is still running at this point.
            if (!uploadTask.IsCompleted)
            {
                DialogService.PresentProgressDialog(progressViewModel);
            }

            await uploadTask;
            NotifyPropertyChanged(nameof(FileTree));
            await Project.UpdateCache();
            return uploadTask.Result;
        }

        /// <summary>
        /// SetAttributes replaces all attributes with ReadOnly alone; a missing file is ignored.
        /// </summary>
        public static void SetFileToReadOnly(string pPath)
        {
            if (File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Resets the file to Normal, which clears read-only and every other attribute; a missing
        /// file is ignored.
        /// </summary>
        public static void SetFileToNormal(string pPath)
        {
            if (File.Exists(pPath))
            {
                File.SetAttributes(pPath, FileAttributes.Normal);
            }
        }

        public static void FileDelete(string pPath)
        {
            if (File.Exists(pPath))
            {
                // The read-only attribute is cleared first because File.Delete throws on a
                // read-only file.
                File.SetAttributes(pPath, FileAttributes.Normal);
                File.Delete(pPath);
            }
        }

        #endregion

        /// <summary>
        /// The folder is expanded when it holds only a placeholder child, is empty or is collapsed.
        /// Then its contents are fetched from the server and its child nodes rebuilt.
        /// </summary>
        public async Task GetLatestFolderContent(IProjectFolderNode pFolderNode, bool pKeepFolderExpanded = false)
        {
            if (pFolderNode.HasDummyChild || pFolderNode.IsEmpty || !pFolderNode.IsExpanded)
            {
                pFolderNode.Expand();
            }

            await pFolderNode.ProjectFolder.GetContents(false);
            await pFolderNode.UpdateContents(false, false);
        }

        /// <summary>
        /// False when the node's view model has no project or file tree; otherwise true only when
        /// the project copy file exists on disk.
        /// </summary>
        public async Task<bool> ProjectCopyReady(IProjectFileNode pFileNode)
        {
            if (pFileNode.ViewModel.Project == null || pFileNode.ViewModel.FileTree == null)
            {
                return false;
            }
      
            return File.Exists(await pFileNode.ProjectFile.GetProjectCopyPath());
        }

        /// <summary>
        /// Only these two list types are recognized; any other object, such as a single node, a
        /// string or an args object, gives null, which callers read as "not a list". ConvertAll
        /// casts with as, so an item that is not an IProjectItemNode becomes null.
        /// </summary>
        private List<IProjectItemNode> GetIProjectItemNodeList(object pObject)
        {
            List<IProjectItemNode> list = null;
            if (pObject is List<ProjectFileTreeViewItem>)
            {
                list = (pObject as List<ProjectFileTreeViewItem>).ConvertAll(x => x as IProjectItemNode);
            }
            else if (pObject is List<IProjectItemNode>)
            {
                list = pObject as List<IProjectItemNode>;
            }
            return list;
        }

        /// <summary>
        /// A null or empty list is refused before the command sees it; the same guard fronts
        /// Checkout, CanCheckIn and CheckIn.
        /// </summary>
        public bool CanCheckout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return false;
            }

            return CheckoutFileCommand.CanExecute(pList);
        }

        public async Task Checkout(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return;
            }

            await CheckoutFileCommand.ExecuteAsync(pList);
        }

        public bool CanCheckIn(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return false;
            }

            return CheckinFileCommand.CanExecute(pList);
        }

        public async Task CheckIn(IList<IProjectItemNode> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                return;
            }

            await CheckinFileCommand.ExecuteAsync(pList);
        }

        /// <summary>
        /// The paste command is asked with a null parameter, so its own state decides.
        /// </summary>
        public bool CanPaste()
        {
            return PasteCommand.CanExecute(null);
        }

        /// <summary>
        /// Folders always qualify. A file qualifies only when the repository holds it both by path
        /// and by project-and-node Id; any other node type gives false.
        /// </summary>
        public bool CanShowProperties(IProjectItemNode pNode)
        {
            if(pNode == null)
            {
                return false;
            }

            if(pNode is ProjectFolderNode)
            {
                return true;
            }

            if (pNode is ProjectFileNode fileNode)
            {
                var projectItemInUI = Project.FileRepository.GetByPath((pNode as ProjectFileNode).ProjectFile.Info.Path) != null;
                var projectItemOffline = Project.FileRepository.GetById(new StudioProjectItemId(Project.Info.Id, fileNode.Id)) != null;
                
                return projectItemInUI && projectItemOffline;
            }

            return false;
        }

        /// <summary>
        /// Nodes that are neither file nor folder nodes show no dialog.
        /// </summary>
        public void ShowProperties(IProjectItemNode pNode)
        {
            PropertiesArgs args = null;
            if(pNode is ProjectFileNode)
            {
                args = new FilePropertiesArgs(pNode);
            }
            else if(pNode is ProjectFolderNode)
            {
                args = new FolderPropertiesArgs(pNode);
            }

            if(args != null)
            {
                var propsDialog = new Mirilix.Windows.Dialogs.Studio.ProjectDocumentPropertiesV2ViewModel(StudioViewModel, args);
                propsDialog.DialogService.ShowModal(propsDialog);
            }
        }

        #endregion

    }
}
