/*
 * Implements the studio project view model's commands for downloading, deleting, uploading, adding
 * folders, saving a copy and opening dialogs. A recursive download walks a project folder tree:
 * for each folder it fetches the contents, creates a local directory, maps file paths to local
 * destinations and saves the files behind a cancellable progress dialog, and a shared cancel flag
 * stops the rest of the walk. The delete commands confirm through a yes/no dialog and, for
 * folders, refresh contents and permissions from the server. They then call DeleteFile,
 * DeleteFolder or CancelUpload to change the server project and drop the tree node, and afterwards
 * update the file tree editor and the FileTree notification. The CanExecute methods gate commands
 * on online state, node state and permissions, and most command bodies log exceptions through the
 * project logger instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Studio.Log;
using DradeZa;
using Mirilix.Types.Core.Enums;
using System.IO;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Logger = Mirilix.Core.Utilities.Logging.Logger;
using System.Threading;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        /// <summary>
        /// Downloads files and folders recursively beginning at the root specified
        /// </summary>
        private async Task DownloadFilesAndFoldersFromRoot(IStudioProjectFolder pFolder, string pFolderPath, string pPathToStrip)
        {
            // The walk stops for a null folder, and also once
            // _cancelDownloadFilesAndFoldersFromRoot is set; a cancelled progress dialog sets that
            // flag further down, so sibling and parent recursions that have not started yet return
            // here.
            if (pFolder == null || this._cancelDownloadFilesAndFoldersFromRoot)
                return;
            // Fetches the folder's contents before GetFiles and GetFolders are read below, so they
            // see the current items.
            await pFolder.GetContents(false);
            // This folder's own project path becomes the root stripped from each file path, so its
            // files land directly in folderPath rather than in nested copies of their project
            // path.
            var nameOfDownloadRootFolder = pFolder.Info.Path ?? "/";
            var folderPath = pFolderPath;
            if (!pFolder.Info.Path.Equals("/"))
            {
                // The local folder path is the base path with the project path appended as a
                // string, and only the first occurrence of pPathToStrip is then removed. Example:
                // base "C:\dl", folder "/a/b" and strip "/a" give "C:\dl/a/b", and removing "/a"
                // at index 5 leaves "C:\dl/b". The root folder "/" maps to the base path itself.
                folderPath += pFolder.Info.Path;
                if (!string.IsNullOrEmpty(pPathToStrip))
                {
                    var index = folderPath.IndexOf(pPathToStrip);
                    if (index >= 0)
                    {
                        folderPath = folderPath.Remove(index, pPathToStrip.Length);
                    }
                }
            }
            // The directory is created here, which is why the copy arguments below pass
            // createDestinationBase false.
            CreateDownloadBaseDirectory(pDestinationBasePath: folderPath);
            var projectFiles = pFolder.GetFiles().ToList();
            int projectFileCount = projectFiles.Count;
            if (projectFileCount > 0)
            {
                // Example: with root "/a/b" and destination "C:\dl/b", the file "/a/b/x.txt" maps
                // to Path.Combine("C:\dl/b", "x.txt").
                var projectCopyFileAndPath = await ResolveDownloadPathForFiles(projectFiles, nameOfDownloadRootFolder, folderPath);
                var args = new DownloadCopyArgs(createDestinationBase: false, projectCopyFileAndPath, updateProgressBar: false);
                // A false result means the user cancelled the progress dialog. Setting the flag
                // halts the whole recursive download, not just this folder.
                if (!await DownloadCopyWithProgress(args))
                {
                    _cancelDownloadFilesAndFoldersFromRoot = true;
                    return;
                }
                // This counts only top-level files in the local directory, so any file already
                // there before the download also counts. A mismatch is only logged and does not
                // stop the walk.
                var downloadedFileCount = Directory.GetFiles(folderPath, "*.*", SearchOption.TopDirectoryOnly).Length;
                if (downloadedFileCount != projectFileCount)
                {
                    Project?.Logger?.Log(logLevel: StudioLogLevels.Error, "DownloadFilesAndFoldersFromRoot", folderPath + " file count of " + downloadedFileCount + " does not match project folder file count of " + projectFileCount);
                }
            }
            var containsFolder = pFolder.GetFolders();
            if (containsFolder.Any())
            {
                foreach (var folder in containsFolder)
                {
                    // Each child gets the original base path rather than this folder's resolved
                    // path, because its own Info.Path is appended to that base again on the next
                    // call. The children run one at a time.
                    await DownloadFilesAndFoldersFromRoot(folder, pFolderPath, pPathToStrip);
                }
            }
        }

        private void CreateDownloadBaseDirectory(string pDestinationBasePath)
        {
            if (!Directory.Exists(pDestinationBasePath))
            {
                Directory.CreateDirectory(pDestinationBasePath);
            }
        }

        /// <summary>
        /// Builds a map from each file's project copy, as returned by Project.GetProjectCopy, to
        /// its local destination. Dictionary.Add throws if two files resolve to the same project
        /// copy key.
        /// </summary>
        private async Task<Dictionary<IStudioProjectFile, string>> ResolveDownloadPathForFiles(List<IStudioProjectFile> pFiles, string pSourcePath, string pDestinationBasePath)
        {
            var fileAndDownloadLocationDict = new Dictionary<IStudioProjectFile, string>();

            foreach (var file in pFiles)
            {
                var filePath = file.Info.Path;
                var projectCopyFile = await Project.GetProjectCopy(file.Info);
                var downloadPath = ResolvePathForDownloadCopy(filePath, pSourcePath, pDestinationBasePath);
                fileAndDownloadLocationDict.Add(projectCopyFile, downloadPath);
            }
            return fileAndDownloadLocationDict;
        }

        /// <summary>
        /// Creates a local directory for each folder using the same path mapping as files, skipping
        /// directories that already exist.
        /// </summary>
        private void CreateDownloadCopyDestinationFolders(List<IStudioProjectFolder> pFolders, string pSourcePath, string pDestinationBasePath)
        {
            foreach (var folder in pFolders)
            {
                var resolvedPath = ResolvePathForDownloadCopy(folder.Info.Path, pSourcePath, pDestinationBasePath);
                if (!Directory.Exists(resolvedPath))
                    Directory.CreateDirectory(resolvedPath);
            }
        }

        //return true if succeeds, false if user cancels
        private async Task<bool> DownloadCopyWithProgress(DownloadCopyArgs pDownloadCopyArgs)
        {
            // The progress view model owns the CancellationTokenSource that is passed to every
            // SaveAs call and read back for the return value.
            var progressViewModel = new StudioProgressViewModel(StudioViewModel);
            progressViewModel.Title = CoreLoc.Translated.StrDownloading;
            progressViewModel.CloseOnFinish = true;
            progressViewModel.DontShowProgressBar = !pDownloadCopyArgs.UpdateProgressBar;

            // The saves run one after another on the main thread through the invoker, each
            // receiving the same token and the progress view model.
            var task = StudioViewModel.Descriptor.MainThreadInvoker.RunOnMainThreadAsync(async () =>
            {
                var token = progressViewModel.CancellationTokenSource.Token;
                foreach (var pair in pDownloadCopyArgs.FilesAndDownloadLocation)
                {
                    await pair.Key.SaveAs(pair.Value, true, token, progressViewModel);
                }
            });

            // The dialog is presented only if the saves have not already finished, so a download
            // that completes at once shows no dialog. CloseOnFinish closes the dialog when the
            // work ends.
            if (!task.IsCompleted)
            {
                DialogService.PresentProgressDialog(progressViewModel);
            }

            await task;

            // The result reflects whether cancellation was requested, not whether each save
            // succeeded.
            return !progressViewModel.CancellationTokenSource.IsCancellationRequested;
        }

        private string ResolvePathForDownloadCopy(string pProjectItemPath, string pSourceRootPath, string pDestinationBasePath)
        {
            // Returns a local path for a project item. Under root "/", the item path is appended
            // to the base as a string. Otherwise, everything up to and including the first match
            // of the root path is cut and leading slashes are trimmed before Path.Combine. If the
            // root does not occur in the item path, the base path is returned unchanged.
            var destinationPath = pDestinationBasePath;
            //just use full path if base is root
            if (pSourceRootPath == "/")
            {
                destinationPath += pProjectItemPath;
            }
            else
            {
                var index = pProjectItemPath.IndexOf(pSourceRootPath);
                if (index >= 0)
                {
                    var cleanProjectPath = pProjectItemPath.Substring(index + pSourceRootPath.Length);
                    cleanProjectPath = cleanProjectPath.TrimStart('/');
                    destinationPath = Path.Combine(destinationPath, cleanProjectPath);
                }
            }
            return destinationPath.ToLongPath();
        }
        
        private async Task PresentFileRevisionHistoryDialogCommandExecute(object pFileNode)
        {
            try
            {
                // Accepts either a ProjectFileNode or a string, which GetFileNodeFromUri resolves
                // to a node. Any other argument, or an unresolved string, does nothing.
                IProjectFileNode fileNode = null;

                if (pFileNode is ProjectFileNode)
                {
                    fileNode = pFileNode as ProjectFileNode;
                }
                else if (pFileNode is string)
                {
                    fileNode = GetFileNodeFromUri(pFileNode as string);
                }

                if (fileNode == null)
                    return;

                // The same checks as the command's CanExecute run again here, because Execute can
                // be invoked directly with a resolved node.
                if (PresentFileRevisionHistoryDialogCommandCanExecute(fileNode))
                {
                    DialogService.PresentFileRevisionHistoryDialog(new FileRevisionHistoryViewModel(StudioViewModel, fileNode));
                }

            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project file revision history dialog.", ex);
            }
        }

        public bool PresentFileRevisionHistoryDialogCommandCanExecute(object pObject)
        {
            if (FileTree == null)
                return false;
            IProjectFileNode node = null;
            // A node argument is looked up again in FileTree by its file path, so a node that is
            // no longer in the current tree fails the check.
            if (pObject is IProjectFileNode)
                node = FileTree.GetFileNodeForPath((pObject as IProjectFileNode).ProjectFile.Info.Path);
            else if (pObject is string)
                node = GetFileNodeFromUri(pObject as string);

            // Requires an online project, a resolved node with a project file, and that file's id
            // still present in the file repository.
            return Project != null
                   && Project.Online()
                   && node != null
                   && node.ProjectFile != null
                   && Project.FileRepository.GetById(node.ProjectFile.Info.Id) != null;
        }

        private async Task PresentCheckoutReviewDialogCommandExecute(object pFolderNode)
        {
            try
            {
                // Only ProjectFolderNode arguments open the dialog; any other type returns
                // silently.
                var node = pFolderNode as ProjectFolderNode;
                if (node == null)
                    return;

                if (PresentCheckoutReviewDialogCommandCanExecute(pFolderNode))
                { 
                    DialogService.PresentCheckoutReviewDialog(new CheckoutReviewViewModel(this, node));
                }
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project checkout review dialog.", ex);
            }
        }

        public bool PresentCheckoutReviewDialogCommandCanExecute(object pObject)
        {
            // Depends only on the studio user being online, and a null user counts as offline; the
            // argument is ignored.
            return StudioViewModel.StudioUser?.Online == true;
        }

        private void PresentDeleteFileDialogCommandExecute(object pFile)
        {
            try
            {
                var projectFile = pFile as ProjectFileNode;

                if (projectFile == null)
                    return;

                // Deletion needs the parent ProjectFolderNode for both the server call and the
                // tree removal, so a file without one returns before any dialog appears.
                var parentFolder = (projectFile as ProjectFileTreeViewItem).Parent as ProjectFolderNode;

                if (parentFolder == null)
                    return;
            
                var description = string.Format(CoreLoc.Translated.StrProjectDeleteDescription, projectFile.ProjectFile.Info.Name);
            
                // The delete runs only when the user confirms. The callback goes through
                // DeleteFileCommandExecute, which also updates the file tree editor and logs any
                // failure.
                DialogService.PresentYesNoDialog(CoreLoc.Translated.StrProjectDeleteFile, description, async () =>
                {
                    var args = new DeleteProjectFileArgs(projectFile, parentFolder);
                    await DeleteFileCommandExecute(args);

                }, YesNoDialogType.DeleteDocument, isDestructive: true);

            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project delete file dialog.", ex);
            }
        }

        private void PresentDeleteFolderDialogCommandExecute(object pFolder)
        {
            try
            {
                var projectFolder = pFolder as ProjectFolderNode;

                if (projectFolder == null)
                    return;

                // The parent is not checked here. A null parent makes DeleteFolder throw
                // InvalidOperationException, which DeleteFolderCommandExecute catches and logs.
                var parentFolder = (projectFolder as ProjectFileTreeViewItem).Parent as ProjectFolderNode;

                var description = string.Format(CoreLoc.Translated.StrProjectDeleteDescription, projectFolder.ProjectFolder.Info.Name);

                DialogService.PresentYesNoDialog(CoreLoc.Translated.StrProjectDeleteFolder, description, async () =>
                {
                    // Contents and permissions are reloaded from the server so that the
                    // checked-out check below sees the current state rather than cached data.
                    await projectFolder.ProjectFolder.GetContents(forceLatestFromServer: true);
                    await Project.Permissions.ReadPermissionsFromServer();
                    // A folder containing a checked-out file is never deleted. The user gets an
                    // error message and the callback returns without deleting.
                    if (HasCheckedOutChildFile(projectFolder.ProjectFolder))
                    {
                        await DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrFilesAvailableForCheckout, projectFolder.ProjectFolder.Info.Name), DialogMessageEnum.Err);
                        return;
                    }
                    var args = new DeleteProjectFolderArgs(projectFolder, parentFolder);
                    await DeleteFolderCommandExecute(args);

                }, YesNoDialogType.DeleteDocument, isDestructive: true);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project delete folder dialog.", ex);
            }
        }

        private bool PresentDeleteItemsDialogCommandCanExecute(object pObject)
        {
            try
            {
                if (Project == null || !Project.Online())
                    return false;

                // A non-null list means a multi-selection. It can delete only if every item passes
                // this same method on its own.
                var itemList = GetIProjectItemNodeList(pObject);

                if (itemList != null)
                    return CanExecuteAll(itemList, obj => PresentDeleteItemsDialogCommandCanExecute(obj));

                if (pObject is ProjectFolderNode)
                {
                    var node = pObject as ProjectFolderNode;
                    // A folder must be deletable, not the root, and the user needs both
                    // project-level delete permission and ManageFilesFolders on the folder.
                    return node.CanDelete && !node.IsRootNode && Project.Permissions.CanDeleteItems() && CheckFolderPermissions.Check(node, RESTProjectFolderPermissionLevel.ManageFilesFolders);
                }
            
                if (pObject is ProjectFileNode)
                {
                    var node = pObject as ProjectFileNode;
                    // A file must not be a rogue edit, in conflict, open, unavailable or among the
                    // pending changes. Its parent must allow deletion, and it needs the same two
                    // permissions as a folder.
                    return !node.IsRogueEdit && !node.IsInConflict && node.Parent.CanDelete && !node.IsOpen && node.IsAvailable && Project.Permissions.CanDeleteItems() && !PendingChanges.Contains(node) && CheckFolderPermissions.Check(node, RESTProjectFolderPermissionLevel.ManageFilesFolders); 
                }

            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project delete items dialog.", ex);
            }
        

            // Argument types that match none of the branches, and any exception, both result in
            // false.
            return false;
        }

        private void PresentDeleteItemsDialogCommandExecute(object pObject)
        {
            var itemList = GetIProjectItemNodeList(pObject);

            if (itemList == null)
                return;

            string description;
            // With exactly one non-null item, the message names it by label; otherwise it shows
            // the item count.
            if (itemList.Count == 1 && itemList.FirstOrDefault() != null)
            {
                description = string.Format(CoreLoc.Translated.StrAreYouSureYouWantToDelete, itemList.First().Label);
            }
            else
            {
                description = string.Format(CoreLoc.Translated.StrAreYouSureYouWantToDeleteItems, itemList.Count);
            }

            DialogService.PresentYesNoDialog(CoreLoc.Translated.StrDeleteFilesAndFolders, description, async () =>
            {
                try
                {
                    // Items are handled one at a time in selection order. A file or folder delete
                    // that rethrows, such as permission denied or a file failure other than
                    // missing, ends the loop. The remaining items are then skipped along with the
                    // FileTree notification, and the error is only logged.
                    foreach (var item in itemList)
                    {
                        var parentNode =  (item.Parent as ProjectFolderNode);
                        if (item is ProjectFileNode)
                        {
                            var args = new DeleteProjectFileArgs((item as ProjectFileNode), parentNode);
                            await DeleteFile(args);
                        }
                        else if (item is ProjectUploadNode)
                        {
                            var args = new CancelProjectUploadArgs((item as ProjectUploadNode), parentNode);
                            // CancelUpload shows its own errors and does not rethrow, so a failed
                            // cancel does not stop the loop.
                            await CancelUpload(args);
                        }
                        else if (item is ProjectFolderNode)
                        {
                            var projectFolder = item as ProjectFolderNode;
                            await projectFolder.ProjectFolder.GetContents(forceLatestFromServer: true);
                            await Project.Permissions.ReadPermissionsFromServer();
                            if (HasCheckedOutChildFile(projectFolder.ProjectFolder))
                            {
                                await DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrFilesAvailableForCheckout, projectFolder.ProjectFolder.Info.Name), DialogMessageEnum.Err);
                                // Skips only this folder and moves to the next item, so the tree
                                // editor is not told it was deleted.
                                continue;
                            }
                            var args = new DeleteProjectFolderArgs(projectFolder, parentNode);
                            await DeleteFolder(args);

                        }

                        // This runs for every item that was deleted or cancelled, including
                        // cancelled uploads.
                        await _fileTreeEditor.FileDeleted(item);
                    }
                    this.NotifyPropertyChanged("FileTree");
                }
                catch (Exception ex)
                {
                    Project?.Logger?.Log(StudioLogLevels.Error, tag: "StudioProject", message: ex.Message);
                }
            }, YesNoDialogType.DeleteDocument);
        }


        private async Task PresentSaveFileAsDialogCommandExecute(object pFile)
        {
            try
            {
                var file = pFile as ProjectFileNode;

                if (file == null)
                    return;

                var projectItemId = new StudioProjectItemId(Project.Info.Id, file.Id);
                string path;
                // If the file is no longer in the repository, its deleted-copy path is used
                // instead of the working copy.
                if (_project.FileRepository.GetById(projectItemId) == null)
                    path = file.ProjectFile.GetDeletedCopyPath();
                else
                    path = await file.ProjectFile.GetWorkingCopyPath();

                var dialogResult = await DialogService.PresentSaveFileDialog(Path.GetFileName(path), Path.GetExtension(path));

                if (!dialogResult.OK)
                    return;

                // Overwrites any existing file at the chosen location. A copy failure is logged
                // and not shown to the user.
                File.Copy(path, dialogResult.FileName, true);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project save file as dialog.", ex);
            }
        }

        private async Task AddFolderCommandExecute(object pDescriptor)
        {
            try
            {
                // Only AddProjectFolderArgs is handled; any other argument does nothing.
                if (pDescriptor is AddProjectFolderArgs)
                {
                    var args = pDescriptor as AddProjectFolderArgs;
                    var folder = args.Parent.ProjectFolder;


                    IStudioProjectFolder newFolder = null;
                    try
                    {
                        newFolder = await folder.AddFolder(args.Name);
                    }
                    catch (DuplicateProjectItemNameException ex)
                    {
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                        await args.Parent.ProjectFolder.GetContents(false);
                        await args.Parent.UpdateContents(true, false);
                        return;
                    }
                    catch (ProjectDoesNotContainFileException)
                    {
                        // A parent folder that no longer exists is only logged as a warning, and
                        // no message is shown to the user.
                        Project?.Logger?.Log(StudioLogLevels.Warning, nameof(StudioProjectViewModel), "Add folder failed, parent folder no longer exists?");

                        return;
                    }
                    catch (Exception ex)
                    {
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                        return;
                    }

                    // Permissions are reloaded before the node is created, so permission checks on
                    // the new folder use server data.
                    await Project.Permissions.ReadPermissionsFromServer();
                    var newFolderNode = args.Parent.AddChild(newFolder);
                    args.Parent.Expand();

                    this.NotifyPropertyChanged("FileTree");

                    if (FolderAdded != null)
                        StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                        {
                            FolderAdded(newFolderNode, false);
                        });
                    ExpandFolderAndUpdateUI(newFolderNode, false);

                    // The cache is updated last, after the tree and event changes.
                    await Project.UpdateCache();
                }
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception adding folder to studio project.", ex);
            }
        }

        /// <summary>
        /// Delete a folder from a project and remove it from the UI
        /// </summary>
        private async Task DeleteFolder(DeleteProjectFolderArgs pArgs)
        {
            // A null parent throws before any upload is cancelled or any server call is made.
            if (pArgs.Parent == null)
                throw new InvalidOperationException("Folder has no parent folder node.");

            try
            {
                // The loop runs over a snapshot copy, so changes made to _uploads while batches
                // are cancelled do not affect it.
                var uploadBatchesToCancel = _uploads.ToList();
                foreach (var batch in uploadBatchesToCancel)
                {
                    var folder = batch.Folder;
                    // Walks up from the batch's folder until it reaches the folder being deleted,
                    // a null parent or the root. Example: a batch in "/a/b/c" stops at "/a/b" when
                    // "/a/b" is being deleted.
                    while (folder != null && folder != pArgs.Folder && !folder.IsRootNode)
                    {
                        folder = folder.Parent as IProjectFolderNode;
                    }

                    // A batch inside the deleted folder is cancelled entirely. Any other batch
                    // cancels only the uploads that target the deleted folder.
                    if (folder == pArgs.Folder)
                    {
                        batch.Cancel();
                    }
                    else
                    {
                        batch.CancelFolderUploads(pArgs.Folder);
                    }
                }

                // The server delete runs before the node is removed, so a failure leaves the tree
                // unchanged.
                await pArgs.Parent.ProjectFolder.DeleteFolder(pArgs.Folder.ProjectFolder);
                pArgs.Parent.RemoveChild(pArgs.Folder);

                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                {
                    if (FolderDeleted != null)
                        FolderDeleted(pArgs.Folder.ProjectFolder);
                });
            }
            catch (PermissionDeniedException ex)
            {
                await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                throw;
            }
        }

        /// <summary>
        /// Method that deletes a folder from a project to be invoked as a Delegate command (from the view)
        /// </summary>
        private async Task DeleteFolderCommandExecute(object pArgs)
        {
            try
            {
                if (pArgs is DeleteProjectFolderArgs) {
                    var deleteProjectFolderArgs = pArgs as DeleteProjectFolderArgs;
                    await DeleteFolder(deleteProjectFolderArgs);

                    // The tree editor is told about the deletion only after DeleteFolder returns
                    // without throwing.
                    await _fileTreeEditor.FileDeleted(deleteProjectFolderArgs.Folder);
                    this.NotifyPropertyChanged("FileTree");
                }
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception deleting folder from studio project.", ex);
            }
        }

        private async Task DeleteFile(DeleteProjectFileArgs pArgs)
        {
            // This is read outside the try block, so a null parent throws straight to the caller
            // without the error message.
            var parentFolder = pArgs.Parent.ProjectFolder;

            try
            {
                // The server delete comes first, then the tree node removal and cache update, then
                // removal of the local working and project copies.
                await parentFolder.DeleteFile(pArgs.File.ProjectFile);

                pArgs.Parent.RemoveChild(pArgs.File);

                await Project.UpdateCache();
                var workingCopy = await pArgs.File.ProjectFile.GetWorkingCopyPath();
                var projectCopy = await pArgs.File.ProjectFile.GetProjectCopyPath();
                FileDelete(workingCopy);
                FileDelete(projectCopy);

                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                {
                    if (FileDeleted != null)
                        FileDeleted(pArgs.File);
                });


            }
            catch (ProjectDoesNotContainFileException ex)
            {
                await HandleNotCheckedOutOrMissing(ex, pArgs.File);
            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user and rethrown, so the caller skips
                // its tree update.
                await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                throw;
            }
        }

        private async Task CancelUpload(CancelProjectUploadArgs args)
        {

            try
            {
                // The upload is cancelled, then removed from the folder's upload list and then
                // from the tree. An error is shown but not rethrown.
                args.Upload.ProjectUpload.Cancel();
                args.Parent.ProjectFolder.RemoveUpload(args.Upload.ProjectUpload);
                args.Parent.RemoveChild(args.Upload);
            }
            catch (Exception ex)
            {
                await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
        }

        private async Task DeleteFileCommandExecute(object pArgs)
        {
            try
            {
                if (pArgs is DeleteProjectFileArgs)
                {
                    var deleteProjectFileArgs = pArgs as DeleteProjectFileArgs;
                    // A failure rethrown by DeleteFile skips the tree editor update and is logged
                    // below.
                    await DeleteFile(deleteProjectFileArgs);

                    await _fileTreeEditor.FileDeleted(deleteProjectFileArgs.File);
                    this.NotifyPropertyChanged("FileTree");
                }
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception deleting file from studio project.", ex);
            }
        }

        private async Task UploadFileCommandExecute(object obj)
        {
            try
            {
                var addFileArgs = obj as AddProjectFilesArgs;
                if (addFileArgs == null)
                {
                    return;  
                }
                // The parent is expanded and its contents are reloaded before uploading, so new
                // upload nodes are added to an up-to-date tree.
                ExpandFolderAndUpdateUI(addFileArgs.Parent, true);
                await addFileArgs.Parent.ProjectFolder.GetContents();
                await addFileArgs.Parent.UpdateContents(false, false);
                await UploadFilesInPlace(addFileArgs);

                this.NotifyPropertyChanged("FileTree");
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception uploading file to studio project.", ex);
            }
        }

        private async Task RetryUploadFilesCommandExecute(object args)
        {
            try
            {
                // Arguments of any other type return without doing anything.
                if (!(args is RetryUploadFilesArgs retryArgs))
                {
                    return;
                }

                // Follows the same refresh order as UploadFileCommandExecute before the retry
                // runs.
                ExpandFolderAndUpdateUI(retryArgs.Parent, true);
                await retryArgs.Parent.ProjectFolder.GetContents();
                await retryArgs.Parent.UpdateContents(false, false);
                await RetryUploadFiles(retryArgs);

                NotifyPropertyChanged(nameof(FileTree));
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception retrying upload files to studio project.", ex);
            }
        }
    }
}
