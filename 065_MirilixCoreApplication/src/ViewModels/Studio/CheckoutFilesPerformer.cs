/*
 * Checks out a batch of project files from a Studio project in three steps, in this order. Setup
 * re-reads permissions from the server, re-resolves each file node against the tree and sorts the
 * requests into files to check out and files already checked out, noting which ones need a
 * download. DoCheckout downloads and checks out the first group under an optional progress dialog.
 * DoAlreadyCheckedOut turns the second group into error messages and pending-change updates. Run
 * drives the whole sequence and keeps the studio busy flag set while it runs. The lists are shared
 * state that Reset rebuilds before every run.
 */
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using DradeZa;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Holds per-run state in its list properties, so one instance handles one Run at a time; a
    /// second concurrent Run would replace the lists the first run is still reading.
    /// </summary>
    public class CheckoutFilesPerformer
    {
        /// <summary>
        /// The view model supplies the file tree, project, dialog service and studio view model
        /// through the properties below. The invoker is used to run the checkout loop.
        /// </summary>
        public CheckoutFilesPerformer(StudioProjectViewModel pViewModel, IMainThreadInvoker pInvoker)
        {
            ProjectViewModel = pViewModel;
            _invoker = pInvoker;
        }

        public StudioProjectViewModel ProjectViewModel { get; set; }
        public IProjectFileTree FileTree => ProjectViewModel.FileTree;
        /// <summary>
        /// The requests passed to the current Run. Setup may replace each request's FileNode in
        /// place.
        /// </summary>
        private List<CheckoutFileArgs> _fileArgsList;
        private readonly IMainThreadInvoker _invoker;
        public IStudioDialogService DialogService => ProjectViewModel.DialogService;
        public IStudioProject Project => ProjectViewModel.Project;
        public StudioProgressViewModel ProgressViewModel { get; set; }
        /// <summary>
        /// Requests whose status is neither CheckedOut nor None at setup time; DoCheckout works
        /// through these in order.
        /// </summary>
        public List<CheckoutFileArgs> FilesToCheckout { get; set; }
        /// <summary>
        /// Requests whose status was CheckedOut or None at setup time; each one ends in an error
        /// message.
        /// </summary>
        public List<CheckoutFileArgs> FilesAlreadyCheckedOut { get; set; }
        /// <summary>
        /// Ids of files whose local project copy failed the CRC check in Setup. A non-empty list is
        /// what makes DoCheckout create a progress view model.
        /// </summary>
        public List<int> FilesToDownload { get; set; }
        public List<string> TempPathList { get; set; }
        private List<int> CheckoutSuccessList { get; set; }

        /// <summary>
        /// Must run before Setup, because Setup and the checkout steps add to these lists without
        /// creating them.
        /// </summary>
        public void Reset(List<CheckoutFileArgs> pFileArgsList)
        {
            _fileArgsList = pFileArgsList;
            FilesToDownload = new List<int>();
            FilesToCheckout = new List<CheckoutFileArgs>();
            FilesAlreadyCheckedOut = new List<CheckoutFileArgs>();
            TempPathList = new List<string>();
            CheckoutSuccessList = new List<int>();
            ProgressViewModel = new StudioProgressViewModel(ProjectViewModel.StudioViewModel);
        }

        /// <summary>
        /// Runs the three steps strictly in sequence. The busy flag is cleared in the finally block
        /// on every exit, including the early return for an empty list and any failure.
        /// </summary>
        public async Task Run(List<CheckoutFileArgs> pFileArgsList)
        {
            try
            {
                ProjectViewModel.StudioViewModel.IsBusy = true;
                Reset(pFileArgsList);

                // Setup is skipped entirely for an empty list, so permissions are not read from
                // the server either.
                if (_fileArgsList.Count == 0)
                {
                    return; //nothing to do here.
                }

                await Setup();
                await DoCheckout();
                await DoAlreadyCheckedOut();
            }
            catch (Exception e)
            {
                // A NotSupportedException ends the run without showing any message; any other
                // exception is shown as an error dialog.
                if (e is NotSupportedException)
                {
                    return;
                }

                DialogService.PresentMessage(e.Message, DialogMessageEnum.Err);
            }
            finally
            {
                ProjectViewModel.StudioViewModel.IsBusy = false;
            }
        }
        /// <summary>
        /// A StudioException for one file is shown as an error and that file is skipped, so it
        /// lands in neither list; the remaining files are still processed.
        /// </summary>
        private async Task Setup()
        {   
            // Permissions are refreshed once per run, before any file is classified.
            await Project.Permissions.ReadPermissionsFromServer();
            foreach (var args in _fileArgsList)
            {
                var parentFoldersUpdated = new List<int>();
                try
                {
                    // The node is looked up again by id from the root so the request points at the
                    // node currently in the tree. If no node is found, the request keeps its
                    // original node.
                    IProjectFileNode nodefound =
                        FileTree.GetFileNodeForId(args.FileNode.ProjectFile.Info.Id.Value, FileTree.RootNode);
                    if (nodefound != null)
                    {
                        args.FileNode = nodefound;
                        // The parent of a found node is cast to a folder node and that folder's
                        // contents are reloaded, which brings file info up to date before the
                        // status check below.
                        var parentFolder = ((ProjectFolderNode)args.FileNode.Parent).ProjectFolder;
                        var parentId = parentFolder.Info.Id.Value;
                        if (!parentFoldersUpdated.Contains(parentId))
                        {
                            await parentFolder.GetContents(false);
                            parentFoldersUpdated.Add(parentId);
                        }
                    }

                    // A file counts as a rogue edit only when its pending change exists and has
                    // the RogueEdit state.
                    var isRogueEdit = false;
                    var pendingItem = Project.PendingChanges.GetById(args.FileNode.ProjectFile.Info.Id.Value);
                    {
                        if (pendingItem is { State: PendingChangeState.RogueEdit })
                            isRogueEdit = true;
                    }

                    var project = ProjectViewModel.Project;
                    // The file object is swapped to a rogue-edit or project-copy type from the
                    // factory only when it is not already that type. Otherwise the existing object
                    // is kept as it is.
                    if (isRogueEdit)
                    {
                        //Don't update our project files if rogue edit: cannot downgrade our versions. 
                        //This can still happen if a user downgraded a model without updating their cache, but we will catch this case when we try to check it out 
                        if (!(args.FileNode.ProjectFile is StudioProjectFileRogueEdit))
                        {
                            args.FileNode.ProjectFile = project.ProjectItemFactory.GetRogueEdit(project, project.Connection, args.FileNode.ProjectFile.Info);
                        }
                    }
                    else
                    {
                        if (!(args.FileNode.ProjectFile is StudioProjectFile))
                        {
                            args.FileNode.ProjectFile = project.ProjectItemFactory.GetProjectCopy(project, project.Connection, args.FileNode.ProjectFile.Info);
                        }
                    }

                    // Example: a status of CheckedOut or None goes to FilesAlreadyCheckedOut, and
                    // any other status goes to FilesToCheckout.
                    if (args.FileNode.ProjectFile.Info.Status != ProjectFileState.CheckedOut && args.FileNode.ProjectFile.Info.Status != ProjectFileState.None)
                    {
                        FilesToCheckout.Add(args);
                        // The local project copy is compared against the server CRC. A mismatch
                        // marks the file for download by id.
                        if (!args.FileNode.ProjectFile.CheckCRCNonAsync(args.FileNode.ProjectFile.Info.CRC,
                            args.FileNode.ProjectFile.GetProjectCopyPathNonAsync()))
                        {
                            FilesToDownload.Add(args.FileNode.ProjectFile.Info.Id.Value);
                        }
                    }

                    else
                    {
                        FilesAlreadyCheckedOut.Add(args);
                    }
                }
                catch (StudioException ex)
                {
                    DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
            }
        }

        /// <summary>
        /// Each file in this list produces one "not available for checkout" error message, whether
        /// or not it has a pending change. The cache is updated once, after all files are handled.
        /// </summary>
        private async Task DoAlreadyCheckedOut()
        {
            foreach (var args in FilesAlreadyCheckedOut)
            {
                var pendingItem = Project.PendingChanges.GetById(args.FileNode.ProjectFile.Info.Id.Value);
                // Pending changes are only adjusted when one already exists for the file; a file
                // with none keeps its current pending-change state.
                if (pendingItem != null)
                {
                    
                    // A None status clears both flags and removes the pending change. Any other
                    // status records a Conflict pending change instead.
                    if (args.FileNode.ProjectFile.Info.Status == ProjectFileState.None)
                    {
                        args.FileNode.IsInConflict = false;
                        args.FileNode.IsRogueEdit = false;                          
                        Project.PendingChanges.RemoveById(args.FileNode.ProjectFile.Info.Id.Value);
                    }
                    else
                    {
                        args.FileNode.IsInConflict = true;
                        args.FileNode.IsRogueEdit = false;
                        var pci = Project.CreatePendingChangeItem(args.FileNode.ProjectFile, PendingChangeState.Conflict);
                        Project.PendingChanges.AddOrUpdate(pci);
                    }
                }

                DialogService.PresentMessage(String.Format(CoreLoc.Translated.ErrNotAvailableForCheckout, args.FileNode.ProjectFile.Info.Name), DialogMessageEnum.Err);
                // The conflict state is updated, and the tree change announced, before the node
                // refreshes itself.
                await ProjectViewModel.UpdateConflictState(args.FileNode);
                ProjectViewModel.NotifyPropertyChanged("FileTree");
                args.FileNode.Refresh();
            }
            await Project.UpdateCache();
        }

        /// <summary>
        /// The checkout loop is started through the main-thread invoker. The progress dialog, if
        /// any, is presented only after the loop has been started, and the cache is updated after
        /// the loop finishes.
        /// </summary>
        private async Task DoCheckout()
        {
            StudioProgressViewModel progressViewModel = null;
            // A progress view model exists only when at least one file needs a download. Download
            // always receives this non-null instance, because it is only called for ids in
            // FilesToDownload.
            if (FilesToDownload.Count > 0)
            {
                progressViewModel =  new StudioProgressViewModel(ProjectViewModel.StudioViewModel)
                {
                    Title = CoreLoc.Translated.StrDownloading,
                    CloseOnFinish = true
                };
            }
            var doCheckout = _invoker.Invoke<Task>(async () =>
            {
                foreach (var args in FilesToCheckout)
                {
                    // Cancellation is checked before each file and again just before checkout.
                    // Breaking out stops all remaining files and marks the progress as finished.
                    if (progressViewModel != null && progressViewModel.CancellationTokenSource.IsCancellationRequested)
                    {
                        progressViewModel.Finished = true;
                        break;
                    }

                    Exception checkoutException = null;
                    try
                    {
                        var isRogueEdit = false;
                        var pendingItem = Project.PendingChanges.GetById(args.FileNode.ProjectFile.Info.Id.Value);
                        {
                            if (pendingItem is { State: PendingChangeState.RogueEdit })
                                isRogueEdit = true;
                        }
                        var id = args.FileNode.ProjectFile.Info.Id.Value;
                        // The decision is taken from the ids gathered in Setup, so a file's
                        // download need is not checked again here.
                        var needsDownload = FilesToDownload.Contains(id);
                        // A rogue edit whose server version differs from the local copy is turned
                        // into a Conflict pending change, with an error message, and is not
                        // checked out or overwritten.
                        if (isRogueEdit && needsDownload && args.FileNode.ProjectFile.Info.Status != ProjectFileState.None)
                        {
                            //there is a rogue edit, new files in the cloud. so
                            //a) Do not checkout, and
                            //b) Do not overwrite the file, and
                            //c) Reset the file node.
                            await DialogService.PresentMessage(string.Format(CoreLoc.Translated.ErrNotAvailableForCheckout, args.FileNode.ProjectFile.Info.Name), DialogMessageEnum.Err);
                            var conflictItem = Project.CreatePendingChangeItem(args.FileNode.ProjectFile, PendingChangeState.Conflict);
                            args.FileNode.IsInConflict = true;
                            args.FileNode.IsRogueEdit = false;
                            Project.PendingChanges.AddOrUpdate(conflictItem);
                            await ProjectViewModel.UpdateConflictState(args.FileNode);
                            await Project.UpdateCache();
                            continue; //at this point we processed the current file; move on
                        }

                        // The working copy path is read before the dirty-document check, because
                        // that check looks up the open document by this path.
                        var workingCopy = await args.FileNode.ProjectFile.GetWorkingCopyPath();
                        if (isRogueEdit)
                        {
                            //Because we will overwrite the file in the next step, let's check if it is open in Revu...
                            bool userCancelled = false;
                            // The open-document lookup and the save prompt run on the main thread.
                            // The lambda sets userCancelled, which is read once the invoke
                            // returns.
                            ProjectViewModel.StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                            {
                                var documentToCheck = ProjectViewModel.StudioViewModel.Descriptor.Documents[workingCopy];
                                if (documentToCheck != null && documentToCheck.IsDirty)
                                {
                                    //show dialog...
                                    userCancelled = !DialogService.PresentDirtySave(new List<Document>() { documentToCheck }, false).Value;
                                }
                            });
                            if (userCancelled)
                            {
                                if (progressViewModel != null)
                                    progressViewModel.Finished = true;
                                // Cancelling the save prompt returns from the whole loop, so none
                                // of the files after this one are checked out either.
                                return;
                            }
                        }

                        var fileWasDownloaded = false;
                        // A request marked CheckoutWithoutDownloading skips the download even when
                        // its CRC check failed.
                        if (needsDownload && !args.CheckoutWithoutDownloading)
                        {
                            //Normal download (When project transition is null)
                            if (ProjectViewModel.StudioViewModel.Descriptor.FileTransition == null)
                            {
                                // A failed or cancelled download skips this file and moves on to
                                // the next one; the cancellation check below then ends the loop.
                                if (!await Download(args.FileNode.ProjectFile, progressViewModel))
                                {
                                    //download cancelled or failed
                                    continue;
                                }
                                fileWasDownloaded = true;
                            }
                            //In a reuse case with a project transition. Download the file to a temp location to preserve undo functionality 
                            else if (ProjectViewModel.StudioViewModel.Descriptor.FileTransition != null)
                            {
                                // With a file transition, the download goes to a new temp file and
                                // not to the working copy. Setting TempFilePath also blocks the
                                // working-copy copy step further down.
                                args.TempFilePath = Path.GetTempFileName();
                                if (!await ProjectViewModel.DownloadWithAlternatePath(args.FileNode,
                                    args.TempFilePath, progressViewModel))
                                {
                                    continue;
                                }
                            }
                        }

                        if (progressViewModel != null && progressViewModel.CancellationTokenSource.IsCancellationRequested)
                        {
                            progressViewModel.Finished = true;
                            break;
                        }

                        // The checkout call returns the file object that replaces the node's
                        // current one. It is added to the project's file repository before the
                        // project copy path is read from it.
                        args.FileNode.ProjectFile = await args.FileNode.ProjectFile.Checkout(isRogueEdit);
                        args.WasRogueEdit = isRogueEdit;
                        var projectFile = ProjectViewModel.Project;
                        projectFile.FileRepository.AddOrUpdate(args.FileNode.ProjectFile);

                        var projectCopy = await args.FileNode.ProjectFile.GetProjectCopyPath();

                        // The working copy is copied over the project copy only when the file had
                        // no pending change and no temp download. Read-only attributes on both
                        // files are cleared first so the overwrite can succeed.
                        if (pendingItem == null && string.IsNullOrEmpty(args.TempFilePath)) //if we were able to checkout without downloading the file; do not copy the file
                        {
                            File.SetAttributes(workingCopy, FileAttributes.Normal); //necessary in the case of a previous azure transfer
                            if (File.Exists(projectCopy))
                            {
                                File.SetAttributes(projectCopy, FileAttributes.Normal);
                            }
                            File.Copy(workingCopy, projectCopy, true);
                        }

                        args.FileNode.IsInConflict = false;
                        args.FileNode.IsRogueEdit = false;
                        // Each successful checkout records a CheckedOut pending change, after
                        // clearing both conflict flags. The request's PostAction, if any, runs
                        // after that.
                        var pci = Project.CreatePendingChangeItem(args.FileNode.ProjectFile, PendingChangeState.CheckedOut);
                        Project.PendingChanges.AddOrUpdate(pci);
                        if (args.PostAction != null)
                            args.PostAction();
                        //we need to swap out the file type to a working copy after downloading and checkout
                        args.FileNode.ProjectFile = projectFile.ProjectItemFactory.GetWorkingCopy(projectFile, projectFile.Connection, args.FileNode.ProjectFile.Info);

                        await ProjectViewModel.UpdateConflictState(args.FileNode);
                        ProjectViewModel.NotifyPropertyChanged("FileTree");
                        //only notify for local copy change when we cache the working copy; in the case of reuse don't notify since it's a different file
                        if (fileWasDownloaded)
                        {
                            ProjectViewModel.StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                            {
                                args.FileNode.RaiseLocalCopyChanged();
                            });
                        }
                    }
                    catch (ProjectDoesNotContainFileException ex)
                    {
                        // A missing-file exception is saved and handled after the catch blocks.
                        // Any other exception is shown as a message, and the loop carries on with
                        // the next file.
                        checkoutException = ex;
                    }
                    catch (Exception ex)
                    {
                        DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                    }

                    // The view model's handler receives the saved missing-file exception together
                    // with the node.
                    if (checkoutException != null)
                    {
                        ProjectViewModel.HandleNotCheckedOutOrMissing(checkoutException, args.FileNode);
                    }

                    ProjectViewModel.NotifyPropertyChanged("FileTree");
                    checkoutException = null;
                    
                }
                if (progressViewModel != null)
                {
                    progressViewModel.Finished = true;
                }
            });
            // The dialog is shown only while a download is involved; it closes itself because
            // CloseOnFinish is set and the loop marks the progress as finished.
            if (progressViewModel != null)
            {
                DialogService.PresentProgressDialog(progressViewModel);
            }
            await doCheckout;
            await Project.UpdateCache();
        }

        /// <summary>
        /// Returns false only when the progress was cancelled. Failures are logged as warnings and
        /// rethrown, and in DoCheckout they surface as error messages.
        /// </summary>
        private async Task<bool> Download(IStudioProjectFile projectFile, StudioProgressViewModel progressViewModel)
        {
            try
            {
                var projectCopy = await projectFile.GetProjectCopyPath();
                var downloadTarget = await projectFile.GetWorkingCopyPath();
                // Both the project copy and the working copy are deleted before downloading, so
                // only the newly downloaded file is left behind.
                StudioProjectViewModel.FileDelete(projectCopy);
                StudioProjectViewModel.FileDelete(downloadTarget);
                await ProjectViewModel.DownloadFile(downloadTarget, projectFile, progressViewModel);
                
                // After a cancelled download, the partial working copy is deleted.
                if (progressViewModel.CancellationTokenSource.IsCancellationRequested)
                {
                    StudioProjectViewModel.FileDelete(downloadTarget);
                }
            }
            catch (Exception e)
            {
                ProjectViewModel.Project?.Logger?.WarnException("unexpected exception downloading project file", e);
                throw;
            }

            if (progressViewModel.CancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }

            return true;
        }
    }
}
