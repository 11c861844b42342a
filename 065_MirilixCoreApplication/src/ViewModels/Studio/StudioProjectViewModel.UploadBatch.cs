/*
 * Uploads local files and folders into a project's folder tree, checks files out, and forwards
 * tree changes to listeners on the main thread. For an upload, the entry methods first let every
 * batch already in _uploads prune the requested paths. They then register a new ProjectUploadBatch
 * in _uploads along with a progress activity keyed by the batch ID. RecursivelyCreateFolders
 * mirrors the local directory tree as project folders and collects (folder node, local file)
 * pairs, and the batch receives that list on a worker thread before StartUpload. Batch events are
 * marshalled through MainThreadInvoker, and on completion the batch leaves _uploads and its
 * progress activity is replaced by a summary item. Checkout suspends tree refresh, re-reads each
 * file's server info to drop files that were moved or deleted, runs CheckoutFilesPerformer, and
 * resumes refresh in a finally block.
 */
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        #region IStudioProjectViewModel

        /// <summary>
        /// Handles a mix of files and directories under one parent. The steps run in order: prune,
        /// register, count, create folders, fill the batch, start. If every path was pruned, it
        /// returns before anything is registered.
        /// </summary>
        private async Task UploadFilesInPlace(AddProjectFilesArgs pFileArgs)
        {
            var parent = pFileArgs.Parent;
            var paths = pFileArgs.Paths;

            // Each active batch may drop paths from the list, and its result replaces the list, so
            // only paths that no batch removed survive the loop.
            foreach (var u in _uploads)
                paths = u.PruneExisitingUploads(parent, paths);

            if (paths.Count == 0)
                return;

            // The batch is added to _uploads before folders are created, so a later upload request
            // that starts meanwhile is already pruned against it.
            var uploadBatch = new ProjectUploadBatch(parent, StudioViewModel?.StudioLogger, S3Timeout, paths);
            uploadBatch.FileAdded        += UploadBatch_FileAdded;
            uploadBatch.UploadAdded      += UploadBatch_UploadAdded;
            uploadBatch.UploadBatchCompleted += UploadBatch_UploadBatchCompleted;
            _uploads.Add(uploadBatch);

            // This is a preliminary count for the activity text. A path that is not an existing
            // directory counts as one file, and a directory counts all files at any depth. For
            // example, a.txt plus a folder holding 3 files and a subfolder of 2 gives 1 + 5 = 6.
            var count = 0;
            foreach (var p in paths)
            {
                if(!Directory.Exists(p))
                    count++;
                else
                    count += RecursivelyCountFiles(p);
            }

            var activity = new ProjectActivityUploadProgressItemViewModel(string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles, count, parent.Label),
                                                                          uploadBatch, uploadBatch.ID);
            Activity.AddActivity(activity);

            // Each entry pairs the project folder that receives a file with the local file path.
            // Top-level plain paths go directly under parent.
            var filesToAdd = new List<Tuple<IProjectFolderNode, string>>();
            foreach (var p in paths)
            {
                if (!Directory.Exists(p))
                {
                    filesToAdd.Add(new Tuple<IProjectFolderNode, string>(parent, p));
                }
                else
                {
                    try
                    {
                        await RecursivelyCreateFolders(parent, p, filesToAdd);
                    }
                    catch (Exception e)
                    {
                        // A folder-creation failure, such as the offline exception thrown by
                        // RecursivelyCreateFolders, undoes the whole registration. The batch
                        // leaves _uploads, its activity is removed, its handlers are detached and
                        // it is disposed.
                        StudioViewModel?.StudioLogger.Log(StudioLogLevels.Error, "StudioProject", $"Failed to create folder in project {Project.Info.Name} with error: {e.Message}");

                        _uploads.Remove(uploadBatch);
                        Activity.RemoveActivity(uploadBatch.ID);
                        uploadBatch.FileAdded        -= UploadBatch_FileAdded;
                        uploadBatch.UploadAdded      -= UploadBatch_UploadAdded;
                        uploadBatch.UploadBatchCompleted -= UploadBatch_UploadBatchCompleted;
                        uploadBatch.Dispose();
                        return;
                    }
                }
            }

            // The text is recomputed from the queued pairs, which exclude files skipped for a
            // matching CRC. The earlier example of 6 drops to 4 if two files are unchanged.
            activity.Description = string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles, filesToAdd.Count, parent.Label);

            // Filling the batch runs on the thread pool. If AddFoldersToBatch reports false, the
            // batch is cancelled, and StartUpload is still called afterwards.
            await Task.Run(() =>
                           {
                               if (!uploadBatch.AddFoldersToBatch(filesToAdd))
                                   uploadBatch.Cancel();
                           });

            uploadBatch.StartUpload();
        }


        /// <summary>
        /// Builds a batch with an empty path list and feeds it existing upload entries from args
        /// rather than local paths. It subscribes FileAdded and UploadBatchCompleted, uses the
        /// batch's own Description for the activity, and completes synchronously.
        /// </summary>
        private Task RetryUploadFiles(RetryUploadFilesArgs args)
        {
            var uploadBatch = new ProjectUploadBatch(args.Parent, StudioViewModel?.StudioLogger, S3Timeout, new List<string>());
            uploadBatch.FileAdded += UploadBatch_FileAdded;
            uploadBatch.UploadBatchCompleted += UploadBatch_UploadBatchCompleted;
            _uploads.Add(uploadBatch);

            var activity = new ProjectActivityUploadProgressItemViewModel(uploadBatch.Description, uploadBatch, uploadBatch.ID);
            Activity.AddActivity(activity);

            uploadBatch.AddUploadsToBatch(args.Uploads);
            uploadBatch.StartUpload();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Raises the FileTree change through MainThreadInvoker so bound views are updated from the
        /// main thread.
        /// </summary>
        private void UploadBatch_UploadAdded(object? sender, UploadNodeEventArgs e)
        {
            StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
            {
                NotifyPropertyChanged("FileTree");
            });
        }

        /// <summary>
        /// Forwards the new node to FileAdded with true as the second argument, then signals a
        /// FileTree change, both on the main thread.
        /// </summary>
        private void UploadBatch_FileAdded(object? sender, FileNodeEventArgs e)
        {
            StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
            {
                FileAdded?.Invoke(e.Node, true);
                NotifyPropertyChanged("FileTree");
            });
        }

        /// <summary>
        /// Runs only when a sender is supplied. On the main thread it unregisters the batch, swaps
        /// its progress activity for a summary carrying the description and whether any upload
        /// failed, disposes the batch and refreshes the tree.
        /// </summary>
        private void UploadBatch_UploadBatchCompleted(object? sender, EventArgs args)
        {
            var upload = sender as ProjectUploadBatch;
            if (sender != null)
            {
                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                {
                    _uploads.Remove(upload);
                    Activity.RemoveActivity(upload.ID);
                    Activity.AddActivity(new ProjectActivityItemViewModel(upload.Description, upload.AnyUploadsFailed));

                    upload.Dispose();
                    NotifyPropertyChanged("FileTree");
                });
            }
        }

        /// <summary>
        /// Uploads a single local folder. Any other argument type does nothing. Every exception
        /// thrown inside is logged to the project logger instead of propagating.
        /// </summary>
        private async Task UploadFolderCommandExecute(object? pArgs)
        {
            try
            {
                if(pArgs is UploadProjectFolderArgs)
                {
                    var uploadArgs = pArgs as UploadProjectFolderArgs;

                    var parent = uploadArgs.Parent;
                    var paths = new List<string>() { uploadArgs.Path };

                    foreach (var u in _uploads)
                        paths = u.PruneExisitingUploads(parent, paths);

                    if (paths.Count == 0)
                        return;

                    ProjectUploadBatch uploadBatch;
                    {
                        uploadBatch = new ProjectUploadBatch(parent, StudioViewModel?.StudioLogger, S3Timeout, paths);
                        uploadBatch.FileAdded += UploadBatch_FileAdded;
                        uploadBatch.UploadAdded += UploadBatch_UploadAdded;
                        uploadBatch.UploadBatchCompleted += UploadBatch_UploadBatchCompleted;
                        _uploads.Add(uploadBatch);
                    }

                    // This is the last segment of the local path, for example "C:\Work\Plans"
                    // gives "Plans". It names the activity and is used afterwards to verify that
                    // the folder node exists.
                    var folderToAddName = Path.GetFileName(paths[0]);

                    var activity = new ProjectActivityUploadProgressItemViewModel(string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles,
                                                                                                 RecursivelyCountFiles(paths[0]), folderToAddName),
                                                                                   uploadBatch, uploadBatch.ID);
                    Activity.AddActivity(activity);

                    var filesToAdd = new List<Tuple<IProjectFolderNode, string>>();

                    try
                    {
                        // On failure, this path removes the batch from _uploads and removes its
                        // activity before returning.
                        await RecursivelyCreateFolders(parent, paths[0], filesToAdd);
                    }
                    catch (Exception e)
                    {
                        StudioViewModel?.StudioLogger.Log(StudioLogLevels.Error, "StudioProject", $"Failed to create folder {folderToAddName} in project {Project.Info.Name} with error: {e.Message}");

                        _uploads.Remove(uploadBatch);
                        Activity.RemoveActivity(uploadBatch.ID);
                        return;
                    }

                    // The parent must now hold a child folder with that label, compared
                    // case-insensitively. RecursivelyCreateFolders returns silently when the
                    // folder is still missing while online, and this check catches that case.
                    if (parent.ChildFolders.FirstOrDefault(p => string.Equals(p.Label, folderToAddName, StringComparison.CurrentCultureIgnoreCase)) is null)
                    {
                        StudioViewModel?.StudioLogger.Log(StudioLogLevels.Error, "StudioProject", $"Failed to create folder {folderToAddName} in project {Project.Info.Name} for unknown reason");

                        _uploads.Remove(uploadBatch);
                        Activity.RemoveActivity(uploadBatch.ID);
                        return;
                    }

                    activity.Description = string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles, filesToAdd.Count, folderToAddName);

                    // Same hand-off as in UploadFilesInPlace: the batch is filled on the thread
                    // pool, cancelled if AddFoldersToBatch fails, then started.
                    await Task.Run(() =>
                                   {
                                       if (!uploadBatch.AddFoldersToBatch(filesToAdd))
                                           uploadBatch.Cancel();
                                   });

                    uploadBatch.StartUpload();
                }
            }
            catch(Exception e)
            {
                Project?.Logger?.ErrorException("Exception uploading folder to studio project.", e);
            }
        }

        /// <summary>
        /// Counts files at every depth below path by adding this level's files to the recursive
        /// counts of each subdirectory. An empty directory gives 0, and enumeration exceptions
        /// propagate to the caller.
        /// </summary>
        int RecursivelyCountFiles(string path)
        {
            var numFiles = Directory.EnumerateFiles(path).Count();
            foreach (var childFolder in Directory.EnumerateDirectories(path))
                numFiles += RecursivelyCountFiles(Path.Combine(path, childFolder));
            return numFiles;
        }

        /// <summary>
        /// Works depth-first: it finds or creates the child folder matching the local directory
        /// name (case-insensitive), queues that directory's files, then recurses into
        /// subdirectories. A folder's files are therefore queued before those of its subfolders.
        /// </summary>
        async Task RecursivelyCreateFolders(IProjectFolderNode parent, string path, List<Tuple<IProjectFolderNode, string>> filesToAdd)
        {
            var rootFolderName = Path.GetFileName(path);

            var folder = parent.ChildFolders.FirstOrDefault(p => string.Equals(p.Label, rootFolderName, StringComparison.CurrentCultureIgnoreCase));
            if(folder is null)
            {
                // After the add command the tree is searched again. If the folder is still absent,
                // being offline or having no connection throws, while being online returns
                // silently and leaves this subtree unqueued.
                await AddFolderCommand.ExecuteAsync(new AddProjectFolderArgs(rootFolderName, parent), false);

                folder = parent.ChildFolders.FirstOrDefault(p => string.Equals(p.Label, rootFolderName, StringComparison.CurrentCultureIgnoreCase));
                if (folder is null)
                {
                    if (!Project.Online() || Project.Connection is null)
                        throw new NotSupportedInOfflineModeException("Can't create folders while offline.");
                    return;
                }
            }

            foreach (var file in Directory.EnumerateFiles(path))
            {
                // A local file is skipped only when the folder already has a child whose label
                // matches exactly (case-sensitive, unlike the folder lookup) and whose stored CRC
                // equals the local file's CRC32. In every other case it is queued. The count check
                // skips the lookup for empty folders.
                if(folder.ChildFiles.Count > 0)
                {
                    var fileEntry = folder.ChildFiles.FirstOrDefault(p => string.Equals(p.Label, Path.GetFileName(file)));
                    if(fileEntry != null)
                    {
                        var crc = CRC32.CalculateCRC(file);
                        if (fileEntry.ProjectFile.Info.CRC.Equals(crc))
                            continue;
                    }
                }

                filesToAdd.Add(new Tuple<IProjectFolderNode, string>(folder, file));
            }

            foreach (var dir in Directory.EnumerateDirectories(path))
                await RecursivelyCreateFolders(folder, Path.Combine(path, dir), filesToAdd);
        }

        /// <summary>
        /// Returns false when there is no project, when it is offline, or when the
        /// check-in/check-out feature is disabled. A list is judged item by item through
        /// CanExecuteAll with this same method. A file node must exist in the file repository, and
        /// the tree's node is preferred over the object passed in. A string is resolved as a URI,
        /// and any other type yields false.
        /// </summary>
        private bool CheckoutFileCommandCanExecute(object? pFileTreeObject)
        {
            if (Project == null || !Project.Online())
                return false;

            if (!EntitlementService.IsFeatureEnabled("Collaboration.CheckInCheckOut"))
                return false;

            var itemNodeList = pFileTreeObject as List<IProjectItemNode>;
            if (itemNodeList != null)
                return CanExecuteAll(itemNodeList, CheckoutFileCommandCanExecute);

            IProjectFileNode fileNodeToBeCheckedOut = null;

            var itemNode = pFileTreeObject as IProjectFileNode;
            if (itemNode != null)
            {
                var projectFileItem = Project.FileRepository.GetById(new StudioProjectItemId(Project.Info.Id, itemNode.Id));
                if (projectFileItem == null)
                    return false;

                fileNodeToBeCheckedOut = GetFileNodeFromFileTree(pFileTreeObject);
                if (fileNodeToBeCheckedOut == null)
                    fileNodeToBeCheckedOut = pFileTreeObject as IProjectFileNode;
            }
            else if (pFileTreeObject is string)
                fileNodeToBeCheckedOut = GetFileNodeFromUri(pFileTreeObject as string);

            if (fileNodeToBeCheckedOut == null)
                return false;

            // All five conditions must hold: the file is writable, available and not in conflict,
            // the project allows revising files, and the containing folder grants write
            // permission.
            return  fileNodeToBeCheckedOut.CanWrite &&
                    fileNodeToBeCheckedOut.IsAvailable &&
                    !fileNodeToBeCheckedOut.IsInConflict &&
                    Project.Permissions.CanReviseFiles() &&
                    CheckFolderPermissions.Check(fileNodeToBeCheckedOut, RESTProjectFolderPermissionLevel.Write);
        }

        private async Task CheckoutFileCommandExecute(object? pObject)
        {
            try
            {
                // Refresh stays suspended for the whole operation. The finally block posts the
                // resume through BeginInvoke on every exit, including the early returns.
                StudioViewModel.Descriptor.SuspendResumeRefresh?.DoSuspendRefresh();

                var argsList = new List<CheckoutFileArgs>();

                // Accepts a node list, a single ProjectFileNode, a URI string or a prepared
                // CheckoutFileArgs. An unresolvable URI returns early, and any other type leaves
                // the list empty, which ends at the Count check.
                var nodeList = GetIProjectItemNodeList(pObject);
                if (nodeList != null)
                {
                    foreach (var node in nodeList)
                        argsList.Add(new CheckoutFileArgs(node as ProjectFileNode, null, false));
                }
                else
                {
                    if (pObject is ProjectFileNode)
                        argsList.Add(new CheckoutFileArgs(pObject as ProjectFileNode, null, false));
                    else if (pObject is string)
                    {
                        var fileNode = GetFileNodeFromUri(pObject as string);
                        if (fileNode == null)
                            return;
                        argsList.Add(new CheckoutFileArgs(fileNode, null, false));
                    }
                    else if (pObject is CheckoutFileArgs)
                        argsList.Add(pObject as CheckoutFileArgs);
                }

                var removeFromList = new List<CheckoutFileArgs>();
                var uniqueParentFolders = new List<IProjectFolderNode>();
                bool requiresRefresh = false;
                // Validation pass over files whose parent is a ProjectFolderNode. It collects
                // distinct parent folders by Id and re-reads server info to detect moves. Files
                // without such a parent skip the check and stay in the list.
                foreach (var arg in argsList)
                {
                    if (arg.FileNode.Parent is ProjectFolderNode parent)
                    {
                        if (uniqueParentFolders.All(p => p.Id != parent.Id))
                            uniqueParentFolders.Add(parent);

                        try
                        {
                            var oldPath = arg.FileNode.ProjectFile.Info.Path;

                            await arg.FileNode.ProjectFile.TryUpdateLocalInfoFromServer();

                            var newPath = arg.FileNode.ProjectFile.Info.Path;

                            // The path comparison ignores case, so a rename that changes only case
                            // is not treated as a move. A moved file is reported to the user,
                            // removed from its old parent's node and file list, and dropped from
                            // the checkout, and its new parent (looked up by ParentFolderId) joins
                            // the folders to refresh.
                            if (!string.Equals(oldPath, newPath, StringComparison.CurrentCultureIgnoreCase))
                            {
                                removeFromList.Add(arg);
                                var message = string.Format(CoreLoc.Translated.ErrStrFileXHasBeenMovedByAnotherUser, arg.FileNode.Label);
                                await DialogService.PresentMessage(message, DialogMessageEnum.Err);

                                parent.RemoveChild(arg.FileNode);
                                parent.ProjectFolder.RemoveFile(oldPath, arg.FileNode.Id, parent.Id);

                                var newParentFolderId = arg.FileNode.ProjectFile.Info.ParentFolderId;
                                var newParent = FileTree.GetFolderNodeForId(newParentFolderId.Value, FileTree.RootNode);
                                if (newParent != null && uniqueParentFolders.All(p => p.Id != newParent.Id))
                                    uniqueParentFolders.Add(newParent);

                                requiresRefresh = true;
                            }
                        }
                        catch (StudioException e)
                        {
                            // Any StudioException drops the file from the checkout. Only
                            // ProjectDoesNotContainFileException also shows the message and
                            // removes the node. Other exception types reach the outer catch and
                            // abort the whole checkout.
                            removeFromList.Add(arg);

                            if(e is ProjectDoesNotContainFileException)
                            {
                                await DialogService.PresentMessage(e.Message, DialogMessageEnum.Err);

                                parent.RemoveChild(arg.FileNode);
                                parent.ProjectFolder.RemoveFile(arg.FileNode.ProjectFile);
                                requiresRefresh = true;
                            }
                        }
                    }
                }

                // Removal is deferred to here because argsList cannot be modified while the
                // foreach enumerates it.
                foreach (var arg in removeFromList)
                    argsList.Remove(arg);

                // Affected folders are re-read from the server and their nodes updated only when a
                // file moved or vanished.
                if(requiresRefresh)
                {
                    foreach (var parent in uniqueParentFolders)
                    {
                        await parent.ProjectFolder.GetContents(false);
                        await parent.UpdateContents(false, false);
                    }
                }

                if (argsList.Count == 0)
                    return;

                CheckoutFilesPerformer ct = new CheckoutFilesPerformer(this, _mainThreadInvoker);
                // The checkout itself runs first. Afterwards, and only when FileTransition is set,
                // each file gets a Checkout transition with its temp path, a main-thread
                // FileUpdated event, and a conflict update with document reload.
                await ct.Run(argsList);

                if (StudioViewModel.Descriptor.FileTransition != null)
                {
                    foreach (var arg in argsList)
                    {
                        StudioViewModel.Descriptor.FileTransition.Invoke(new FileTransitionArgs(arg.FileNode, ProjectFileAction.Checkout, arg.TempFilePath, null,
                                                                                                arg.WasRogueEdit, null, null, true));

                        StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                        {
                            FileUpdated?.Invoke(arg.FileNode);
                        });

                        await UpdateConflictState(arg.FileNode, true);
                    }
                }
            }
            catch (Exception e)
            {
                Project?.Logger?.ErrorException("Exception checking out file from studio project.", e);
            }
            finally
            {
                StudioViewModel.Descriptor.MainThreadInvoker.BeginInvoke(() =>
                {
                    StudioViewModel.Descriptor.SuspendResumeRefresh?.DoResumeRefresh();
                });
            }
        }

        /// <summary>
        /// Runs the action through the same MainThreadInvoker that the event handlers use.
        /// </summary>
        public void RunOnMainThread(Action pAction)
        {
            StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
            {
                pAction.Invoke();
            });
        }

        /// <summary>
        /// A file edited outside a checkout while checked out by someone else is flagged as in
        /// conflict, and a pending change in TransitioningToConflict state is recorded. If a
        /// document is open on the file's working copy, it is reopened or updated, and the local
        /// copy is refreshed only when that document has no unsaved changes, so user edits are not
        /// overwritten.
        /// </summary>
        public async Task UpdateConflictState(IProjectFileNode pFileNode, bool pReloadDoc = false)
        {
            if (pFileNode.IsRogueEdit && pFileNode.IsCheckedOut() && !pFileNode.IsCheckedOutByMe)
            {
                var item = Project.CreatePendingChangeItem(pFileNode.ProjectFile,
                                                                  PendingChangeState.TransitioningToConflict);

                Project.PendingChanges.AddOrUpdate(item);

                pFileNode.IsInConflict = true;
            }

            var workingCopy = await pFileNode.ProjectFile.GetWorkingCopyPath();
            var doc         = Documents[workingCopy];
            if (doc != null)
            {
                await OpenOrUpdateDocument(pFileNode, workingCopy, false, 0, null, null, pReloadDoc, true);

                if (!doc.IsDirty)
                    await UpdateOpenedLocalCopy(workingCopy, pReloadDoc);
            }
        }

        #endregion


        /// <summary>
        /// Does nothing unless both FileDeleted and FolderDeleted have subscribers. It then raises
        /// the matching event on the main thread, passing the file node or the folder's
        /// ProjectFolder, and ignores other node types.
        /// </summary>
        public Task RefreshItemRemoved(IProjectItemNode pItemRemoved)
        {
            if (FileDeleted == null || FolderDeleted == null)
                return Task.CompletedTask;

            StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                                                                {
                                                                    if(pItemRemoved is ProjectFileNode)
                                                                        FileDeleted((pItemRemoved as ProjectFileNode));
                                                                    else if(pItemRemoved is ProjectFolderNode)
                                                                        FolderDeleted((pItemRemoved as ProjectFolderNode).ProjectFolder);
                                                                });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Looks up the node by the file's path and does nothing if none is found. The second
        /// FileAdded argument is true when the node's parent folder is collapsed.
        /// </summary>
        public Task RefreshFileAdded(IStudioProjectFile pFileAdded)
        {
            if (FileAdded == null)
                return Task.CompletedTask;

            var fileNode = FileTree.GetFileNodeForPath(pFileAdded.Info.Path);
            if (fileNode != null)
            {
                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                                                                    {
                                                                        FileAdded(fileNode, !fileNode.Parent.IsExpanded);
                                                                    });
            }

            return Task.CompletedTask;
        }
    }
}
