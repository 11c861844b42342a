using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        private void DisplayDownloadErrors()
        {
            if (_filesWithDownloadErrors.IsNullOrEmpty())
            {
                return;
            }

            var progressVM = new StudioProgressViewModel(StudioViewModel)
            {
                Title = CoreLoc.Translated.StrErrorsOccurredWhileDownloadingTheseFiles,
                DontShowProgressBar = true,
                Finished = true
            };

            var distinctErrors = _filesWithDownloadErrors.Distinct().ToList();

            progressVM.SetMessages(distinctErrors);

            DialogService.PresentProgressDialog(progressVM);
        }

        private async Task DownloadFilesAndFoldersFromRoot(IStudioProjectFolder pFolder, string pFolderPath, string pPathToStrip)
        {
            if (pFolder == null)
            {
                return;
            }
            else if (_cancelDownloadFilesAndFoldersFromRoot)
            {
                return;
            }

            await pFolder.GetContents();

            var sourcePath = pFolder.Info.Path ?? "/";
            string folderPath = pFolderPath;

            //If we are not at the root, add our path
            if (!pFolder.Info.Path.Equals("/"))
            {
                folderPath += pFolder.Info.Path;
                if (!string.IsNullOrEmpty(pPathToStrip))
                {
                    int replacedPathIndex = folderPath.IndexOf(pPathToStrip);
                    if (replacedPathIndex >= 0)
                    {
                        folderPath = folderPath.Remove(replacedPathIndex, pPathToStrip.Length);
                    }
                }

                if (!IsPathWithinBase(folderPath, pFolderPath))
                {
                    Project?.Logger?.Log(StudioLogLevels.Error, nameof(DownloadFilesAndFoldersFromRoot), $"{pFolder.Info.Path} resolves outside of the download folder and was skipped");
                    return;
                }
            }

            CreateDownloadBaseDirectory(folderPath);

            List<IStudioProjectFile> fileList = pFolder.GetFiles().ToList();
            var projectFileCount = fileList.Count;
            if (projectFileCount > 0)
            {
                var dict = await ResolveDownloadPathForFiles(fileList, sourcePath, folderPath);
                var args = new DownloadCopyArgs(updatedProgressBar: false, downloadFilesPathDict: dict, applyArchive: false);
                var completed = await DownloadCopyWithProgress(args);
                if (!completed)
                {
                    _cancelDownloadFilesAndFoldersFromRoot = true;
                    return;
                }

                var downloadedFilesCount = Directory.GetFiles(folderPath, "*.*", SearchOption.TopDirectoryOnly).Length;
                if (downloadedFilesCount != projectFileCount)
                {
                    Project?.Logger?.Log(StudioLogLevels.Error, nameof(DownloadFilesAndFoldersFromRoot), $"{folderPath} file count of {downloadedFilesCount} does not match project folder file count of {projectFileCount}");
                }
            }

            var projectSubFolders = pFolder.GetFolders();
            if (projectSubFolders.Any())
            {
                foreach (var folder in projectSubFolders)
                {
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

        private async Task<Dictionary<IStudioProjectFile, string>> ResolveDownloadPathForFiles(List<IStudioProjectFile> pFiles, string pSourcePath, string pDestinationBasePath)
        {
            // Get a dictionary mapping of the file to the path to download it too.
            var fileAndDownloadLocationDict = new Dictionary<IStudioProjectFile, string>();
            foreach (var file in pFiles)
            {
                var path = ResolvePathForDownloadCopy(file.Info.Path, pSourcePath, pDestinationBasePath);
                if (path == null)
                {
                    Project?.Logger?.Log(StudioLogLevels.Error, nameof(ResolveDownloadPathForFiles), $"{file.Info.Path} resolves outside of the download folder and was skipped");
                    continue;
                }

                var newFile = await Project.GetProjectCopy(file.Info);
                fileAndDownloadLocationDict.Add(newFile, path);
            }

            return fileAndDownloadLocationDict;
        }

        private void CreateDownloadCopyDestinationFolders(List<IStudioProjectFolder> pFolders, string pSourcePath, string pDestinationBasePath)
        {
            foreach (var folder in pFolders)
            {
                string folderPath = ResolvePathForDownloadCopy(folder.Info.Path, pSourcePath, pDestinationBasePath);
                if (folderPath == null)
                {
                    Project?.Logger?.Log(StudioLogLevels.Error, nameof(CreateDownloadCopyDestinationFolders), $"{folder.Info.Path} resolves outside of the download folder and was skipped");
                    continue;
                }

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
        }

        private async Task<bool> DownloadCopyWithProgress(DownloadCopyArgs pDownloadCopyArgs)
        {
            var progressViewModel = new StudioProgressViewModel(StudioViewModel)
            {
                Title = CoreLoc.Translated.StrDownloading,
                CloseOnFinish = true,
                DontShowProgressBar = !pDownloadCopyArgs.UpdateProgressBar
            };

            var task = MainThreadInvokerExtensions.RunOnMainThreadAsync(StudioViewModel.Descriptor.MainThreadInvoker, async () =>
            {
                foreach (var file in pDownloadCopyArgs.DownloadFilesPathDict.Keys)
                {
                    try
                    {
                        if (pDownloadCopyArgs.UpdateProgressBar)
                        {
                            string ms = pDownloadCopyArgs.GetMessage(file);
                            Mirilix.Core.Utilities.Diagnostics.Stopwatch.StartTime("DEBUG_CopyFileToStream");
                            Mirilix.Core.Utilities.Diagnostics.Stopwatch.StartTime("CopyFileToStream");
                            var t = file.CopyFileToStream(File.Create(pDownloadCopyArgs.DownloadFilesPathDict[file]), progressViewModel, ms, pDownloadCopyArgs.Messages[file], default(CancellationToken));
                            await t;
                            Mirilix.Core.Utilities.Diagnostics.Stopwatch.StopTime("DEBUG_CopyFileToStream");
                            Mirilix.Core.Utilities.Diagnostics.Stopwatch.StopTime("CopyFileToStream");
                        }
                        else
                        {
                            var t = file.CopyFileToStream(File.Create(pDownloadCopyArgs.DownloadFilesPathDict[file]));
                            await t;
                        }

                        string progressMessage = string.Format(CoreLoc.Translated.StrDownloadedFile, file.Info.Name, file.Info.Size.ApproximateFileSizeDisplay());

#if DEBUG
                        progressMessage = progressMessage + $"{Environment.NewLine}Path: {pDownloadCopyArgs.DownloadFilesPathDict[file]}";
#endif

                        progressViewModel.Message(progressMessage);
                    }
                    catch (Exception error)
                    {
                        Project?.Logger?.ErrorException($"DownloadCopyWithProgress Error: {error.Message}", error);
                    }
                }
            });

            if (!task.IsCompleted)
            {
                DialogService.PresentProgressDialog(progressViewModel);
            }

            await task;

            return !progressViewModel.CancellationTokenSource.IsCancellationRequested;
        }

        private string ResolvePathForDownloadCopy(string pProjectItemPath, string pSourceRootPath, string pDestinationBasePath)
        {
            string result = pDestinationBasePath;
            //If downloading everything, for recursion simplicity
            //I append '/' to the source root path, however if downloading root, resulting path ends up ended with '//'
            if (pSourceRootPath == "/")
            {
                result += pProjectItemPath;
            }
            else
            {
                var indexOfPathToStrip = pProjectItemPath.IndexOf(pSourceRootPath);
                if (indexOfPathToStrip >= 0)
                {
                    //Strip from the first letter on
                    var resultPath = pProjectItemPath.Substring(indexOfPathToStrip + pSourceRootPath.Length);
                    var charsToRemove = new char[] { '/' };
                    resultPath = resultPath.TrimStart(charsToRemove);
                    result = Path.Combine(result, resultPath);
                }
            }

            if (!IsPathWithinBase(result, pDestinationBasePath))
            {
                return null;
            }

            return result.ToLongPath();
        }

        private static bool IsPathWithinBase(string pPath, string pBasePath)
        {
            var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            var basePath = string.IsNullOrEmpty(pBasePath) ? Path.DirectorySeparatorChar.ToString() : pBasePath;
            var fullBase = Path.GetFullPath(basePath).TrimEnd(separators) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(pPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private async Task PresentFileRevisionHistoryDialogCommandExecute(object pFileNode)
        {
            try
            {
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
                {
                    return;
                }

                if (PresentFileRevisionHistoryDialogCommandCanExecute(fileNode))
                {
                    var revisionHistoryVm = new FileRevisionHistoryViewModel(StudioViewModel, fileNode);
                    DialogService.PresentFileRevisionHistoryDialog(revisionHistoryVm);
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception showing studio project file revision history dialog.", error);
            }
        }

        public bool PresentFileRevisionHistoryDialogCommandCanExecute(object pObject)
        {
            if (FileTree == null)
            {
                return false;
            }

            IProjectFileNode fileNode = null;
            if (pObject is IProjectFileNode)
            {
                fileNode = FileTree.GetFileNodeForPath((pObject as IProjectFileNode).ProjectFile.Info.Path);
            }
            else if (pObject is string)
            {
                fileNode = GetFileNodeFromUri(pObject as string);
            }

            return Project != null && Project.Online() && fileNode != null && fileNode.ProjectFile != null && Project.FileRepository.GetById(fileNode.ProjectFile.Info.Id) != null;
        }

        private async Task PresentCheckoutReviewDialogCommandExecute(object pFolderNode)
        {
            try
            {
                var folderNode = pFolderNode as ProjectFolderNode;
                if (folderNode == null)
                {
                    return;
                }

                if (PresentCheckoutReviewDialogCommandCanExecute(pFolderNode))
                {
                    IStudioDialogService service = DialogService;
                    var checkoutReviewVm = new CheckoutReviewViewModel(this, folderNode);
                    service.PresentCheckoutReviewDialog(checkoutReviewVm);
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception showing studio project checkout review dialog.", error);
            }
        }

        public bool PresentCheckoutReviewDialogCommandCanExecute(object pObject)
        {
            return StudioViewModel.StudioUser?.Online ?? false;
        }

        private void PresentDeleteFileDialogCommandExecute(object pFile)
        {
            try
            {
                var projectFile = pFile as ProjectFileNode;
                if (projectFile == null)
                {
                    return;
                }

                var parentFolder = projectFile.Parent as ProjectFolderNode;
                if (parentFolder == null)
                {
                    return;
                }

                var body = string.Format(CoreLoc.Translated.StrProjectDeleteDescription, projectFile.ProjectFile.Info.Name);

                DialogService.PresentYesNoDialog(CoreLoc.Translated.StrProjectDeleteFile, body, async delegate
                {
                    var args = new DeleteProjectFileArgs(projectFile, parentFolder);
                    await DeleteFileCommandExecute(args);
                }, YesNoDialogType.DeleteDocument, true);
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception showing studio project delete file dialog.", error);
            }
        }

        private void PresentDeleteFolderDialogCommandExecute(object pFolder)
        {
            try
            {
                var projectFolder = pFolder as ProjectFolderNode;
                if (projectFolder == null)
                {
                    return;
                }

                var parentFolder = projectFolder.Parent as ProjectFolderNode;

                var body = string.Format(CoreLoc.Translated.StrProjectDeleteDescription, projectFolder.ProjectFolder.Info.Name);

                DialogService.PresentYesNoDialog(CoreLoc.Translated.StrProjectDeleteFolder, body, async delegate
                {
                    await projectFolder.ProjectFolder.GetContents(true); //Force latest contents prior to permissions check
                    await Project.Permissions.ReadPermissionsFromServer(); //Force latest permissions from server prior to permissions check
                    if (HasCheckedOutChildFile(projectFolder.ProjectFolder))
                    {
                        await DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrFilesAvailableForCheckout, projectFolder.ProjectFolder.Info.Name), DialogMessageEnum.Err);
                        return;
                    }

                    //Destroe folder
                    //Task 1616, remove all uploads on folder or child folders
                    var args = new DeleteProjectFolderArgs(projectFolder, parentFolder);
                    await DeleteFolderCommandExecute(args);
                }, YesNoDialogType.DeleteDocument, true);
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception showing studio project delete folder dialog.", error);
            }
        }

        private bool PresentDeleteItemsDialogCommandCanExecute(object pObject)
        {
            try
            {
                if (Project == null || !Project.Online())
                {
                    return false;
                }

                var items = GetIProjectItemNodeList(pObject);
                if (items != null)
                {
                    return CanExecuteAll(items, PresentDeleteItemsDialogCommandCanExecute);
                }
                else if (pObject is ProjectFolderNode)
                {
                    var projectFolder = pObject as ProjectFolderNode;
                    return projectFolder.CanDelete &&
                        !projectFolder.IsRootNode &&
                        Project.Permissions.CanDeleteItems() &&
                        CheckFolderPermissions.Check(projectFolder, RESTProjectFolderPermissionLevel._4);
                }
                else if (pObject is ProjectFileNode)
                {
                    var projectFile = pObject as ProjectFileNode;
                    return !projectFile.IsRogueEdit &&
                        !projectFile.IsInConflict &&
                        projectFile.Parent.CanDelete &&
                        !projectFile.IsOpen &&
                        projectFile.IsAvailable &&
                        Project.Permissions.CanDeleteItems() &&
                        !PendingChanges.Contains(projectFile) &&
                        CheckFolderPermissions.Check(projectFile, RESTProjectFolderPermissionLevel._4);
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception showing studio project delete items dialog.", error);
            }

            return false;
        }

        private void PresentDeleteItemsDialogCommandExecute(object pObject)
        {
            var itemList = GetIProjectItemNodeList(pObject);
            if (itemList == null)
            {
                return;
            }

            string body;
            if (itemList.Count == 1 && itemList.FirstOrDefault() != null)
            {
                body = string.Format(CoreLoc.Translated.StrAreYouSureYouWantToDelete, itemList.First().Label);
            }
            else
            {
                body = string.Format(CoreLoc.Translated.StrAreYouSureYouWantToDeleteItems, itemList.Count);
            }

            DialogService.PresentYesNoDialog(CoreLoc.Translated.StrDeleteFilesAndFolders, body, async delegate
            {
                try
                {
                    foreach (var item in itemList)
                    {
                        var parentFolder = item.Parent as ProjectFolderNode;
                        if (item is ProjectFileNode)
                        {
                            var fileArgs = new DeleteProjectFileArgs(item as ProjectFileNode, parentFolder);
                            await DeleteFile(fileArgs);
                        }
                        else if (item is ProjectUploadNode)
                        {
                            var cancelArgs = new CancelProjectUploadArgs(item as ProjectUploadNode, parentFolder);
                            await CancelUpload(cancelArgs);
                        }
                        else if (item is ProjectFolderNode)
                        {
                            var projectFolder = item as ProjectFolderNode;
                            await projectFolder.ProjectFolder.GetContents(true); //Force latest contents prior to permissions check
                            await Project.Permissions.ReadPermissionsFromServer(); //Force latest permissions from server prior to permissions check
                            if (HasCheckedOutChildFile(projectFolder.ProjectFolder))
                            {
                                await DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrFilesAvailableForCheckout, projectFolder.ProjectFolder.Info.Name), DialogMessageEnum.Err);
                                continue;
                            }
                            var folderArgs = new DeleteProjectFolderArgs(projectFolder, parentFolder);
                            await DeleteFolder(folderArgs);
                        }
                        await _fileTreeEditor.FileDeleted(item);
                    }
                    NotifyPropertyChanged(nameof(FileTree));
                }
                catch (Exception e)
                {
                    Project?.Logger?.Log(StudioLogLevels.Error, nameof(StudioProject), e.Message);
                }
            }, YesNoDialogType.DeleteDocument, false);
        }

        private async Task PresentSaveFileAsDialogCommandExecute(object pFile)
        {
            try
            {
                var projectFile = pFile as ProjectFileNode;
                if (projectFile == null)
                {
                    return;
                }

                var projectItemId = new StudioProjectItemId(Project.Info.Id, projectFile.Id);
                string sourceFilePath;

                //If deleted, get the last working copy.
                var deleted = _project.FileRepository.GetById(projectItemId) == null;
                if (deleted)
                {
                    sourceFilePath = projectFile.ProjectFile.GetDeletedCopyPath();
                }
                else
                {
                    sourceFilePath = await projectFile.ProjectFile.GetWorkingCopyPath();
                }

                var targetPath = await DialogService.PresentSaveFileDialog(Path.GetFileName(sourceFilePath), Path.GetExtension(sourceFilePath));
                if (!targetPath.OK)
                {
                    return;
                }

                File.Copy(sourceFilePath, targetPath.FileName, true);
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception showing studio project save file as dialog.", error);
            }
        }

        private async Task AddFolderCommandExecute(object pDescriptor)
        {
            try
            {
                if (pDescriptor is AddProjectFolderArgs)
                {
                    AddProjectFolderArgs args = pDescriptor as AddProjectFolderArgs;
                    // add the folder to the server
                    IStudioProjectFolder parentFolder = args.Parent.ProjectFolder;
                    IStudioProjectFolder folder = null;
                    try
                    {
                        folder = await parentFolder.AddFolder(args.Name);
                    }
                    catch (DuplicateProjectItemNameException newFolderException)
                    {
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(newFolderException.Message, DialogMessageEnum.Err);
                        await args.Parent.ProjectFolder.GetContents();
                        await args.Parent.UpdateContents(true, false);
                        return;
                    }
                    catch (ProjectDoesNotContainFileException)
                    {
                        Project?.Logger?.Log(StudioLogLevels.Info, nameof(StudioProjectViewModel), $"Add folder failed, parent folder no longer exists?");
                        return;
                    }
                    catch (Exception error)
                    {
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(error.Message, DialogMessageEnum.Err);
                        return;
                    }


                    //Permissions inheritance may have changed
                    await Project.Permissions.ReadPermissionsFromServer();

                    var newFolderNode = args.Parent.AddChild(folder);
                    args.Parent.Expand();

                    NotifyPropertyChanged(nameof(FileTree));

                    if (FolderAdded != null)
                    {
                        StudioViewModel.Descriptor.MainThreadInvoker.Invoke(delegate
                        {
                            FolderAdded(newFolderNode, false);
                        });
                    }

                    ExpandFolderAndUpdateUI(newFolderNode, false);

                    await Project.UpdateCache();
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception adding folder to studio project.", error);
            }
        }

        private async Task DeleteFolder(DeleteProjectFolderArgs pArgs)
        {
            if (pArgs.Parent == null)
            {
                throw new InvalidOperationException("Folder has no parent folder node.");
            }

            try
            {
                //If any pending uploads are uploading to or under this folder, cancel them

                //Create a copy of the list to avoid exceptions if an event alters the collection while we iterate it
                var copyOfPendingUploadBatches = _uploads.ToList();

                foreach (var uploadBatch in copyOfPendingUploadBatches)
                {
                    //Walk up the batch's folder parents and check if they are the same as the folder that was deleted.
                    //If they are then cancel upload for that batch
                    //Otherwise cancel only for the folder upload batchs                        
                    IProjectFolderNode parentFolder = uploadBatch.Folder;
                    while (parentFolder != null && (parentFolder != pArgs.Folder) && parentFolder.IsRootNode == false)
                    {
                        parentFolder = parentFolder.Parent as IProjectFolderNode;
                    }

                    if (parentFolder == pArgs.Folder)
                    {
                        uploadBatch.Cancel();
                    }
                    else
                    {
                        uploadBatch.CancelFolderUploads(pArgs.Folder);
                    }
                }

                await pArgs.Parent.ProjectFolder.DeleteFolder(pArgs.Folder.ProjectFolder);

                pArgs.Parent.RemoveChild(pArgs.Folder);

                //Trigger folder deleted event
                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(delegate
                {
                    if (FolderDeleted != null)
                    {
                        FolderDeleted(pArgs.Folder.ProjectFolder);
                    }
                });
            }
            catch (PermissionDeniedException deleteException)
            {
                await StudioViewModel.Descriptor.DialogService.PresentMessage(deleteException.Message, DialogMessageEnum.Err);
                throw;
            }
        }

        private async Task DeleteFolderCommandExecute(object pArgs)
        {
            try
            {
                if (pArgs is DeleteProjectFolderArgs)
                {
                    var deleteProjectFolderArgs = pArgs as DeleteProjectFolderArgs;
                    await DeleteFolder(deleteProjectFolderArgs);
                    await _fileTreeEditor.FileDeleted(deleteProjectFolderArgs.Folder);
                    NotifyPropertyChanged(nameof(FileTree));
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception deleting folder from studio project.", error);
            }
        }

        private async Task DeleteFile(DeleteProjectFileArgs pArgs)
        {
            IStudioProjectFolder parentFolder = pArgs.Parent.ProjectFolder;
            try
            {
                await parentFolder.DeleteFile(pArgs.File.ProjectFile);

                pArgs.Parent.RemoveChild(pArgs.File);

                //Update Cache
                await Project.UpdateCache();

                //Update local working copies.
                var workingCopy = await pArgs.File.ProjectFile.GetWorkingCopyPath();
                var projectCopy = await pArgs.File.ProjectFile.GetProjectCopyPath();
                FileDelete(workingCopy);
                FileDelete(projectCopy);

                //Update outside world.
                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(delegate
                {
                    if (FileDeleted != null)
                    {
                        FileDeleted(pArgs.File);
                    }
                });
            }
            catch (ProjectDoesNotContainFileException fileDoesNotContainException)
            {
                await HandleNotCheckedOutOrMissing(fileDoesNotContainException, pArgs.File); //NotCheckedOut, closes pdf if open
                return;
            }
            catch (Exception error)
            {
                await StudioViewModel.Descriptor.DialogService.PresentMessage(error.Message, DialogMessageEnum.Err);
                throw;
            }
        }

        private async Task CancelUpload(CancelProjectUploadArgs args)
        {
            try
            {
                args.Upload.ProjectUpload.Cancel();
                args.Parent.ProjectFolder.RemoveUpload(args.Upload.ProjectUpload);
                args.Parent.RemoveChild(args.Upload);
            }
            catch (Exception error)
            {
                await StudioViewModel.Descriptor.DialogService.PresentMessage(error.Message, DialogMessageEnum.Err);
            }
        }

        private async Task DeleteFileCommandExecute(object pArgs)
        {
            try
            {
                if (pArgs is DeleteProjectFileArgs)
                {
                    var deleteFileArgs = pArgs as DeleteProjectFileArgs;
                    await DeleteFile(deleteFileArgs);
                    await _fileTreeEditor.FileDeleted(deleteFileArgs.File);
                    NotifyPropertyChanged(nameof(FileTree));
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception deleting file from studio project.", error);
            }
        }

        private async Task UploadFileCommandExecute(object obj)
        {
            try
            {
                AddProjectFilesArgs addFileArgs = obj as AddProjectFilesArgs;
                if (addFileArgs == null)
                {
                    return;
                }

                //Expand right away to trigger loading the folder contents and giving the user some feedback.
                ExpandFolderAndUpdateUI(addFileArgs.Parent, true);

                //GetContents early to refresh before we upload to prevent race conditions
                //since we will later GetContents after we upload to get the uploaded file
                //see WRKYQ-3524
                await addFileArgs.Parent.ProjectFolder.GetContents();
                await addFileArgs.Parent.UpdateContents(false, false);

                await UploadFilesInPlace(addFileArgs);
                NotifyPropertyChanged(nameof(FileTree));
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception uploading file to studio project.", error);
            }
        }

        private async Task RetryUploadFilesCommandExecute(object args)
        {
            try
            {
                var retryArgs = args as RetryUploadFilesArgs;
                if (retryArgs == null)
                {
                    return;
                }

                //Expand right away to trigger loading the folder contents and giving the user some feedback.
                ExpandFolderAndUpdateUI(retryArgs.Parent, true);

                //GetContents early to refresh before we upload to prevent race conditions
                //since we will later GetContents after we upload to get the uploaded file
                //see WRKYQ-3524
                await retryArgs.Parent.ProjectFolder.GetContents();
                await retryArgs.Parent.UpdateContents(false, false);
                await RetryUploadFiles(retryArgs);
                NotifyPropertyChanged(nameof(FileTree));
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException("Exception retrying upload files to studio project.", error);
            }
        }
    }
}
