using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel
    {
        private const int ERROR_HANDLE_DISK_FULL = unchecked((int)0x80070027);
        private const int ERROR_DISK_FULL = unchecked((int)0x80070070);

        /// <summary>
        /// Downloads the project file with the progress dialog: without pVersionArgs its server copy to the
        /// working copy, with them that revision to their path. False when the download did not complete.
        /// </summary>
        public async Task<bool> DownloadAndShowProgress(IProjectFileNode pProjectNode, DownloadFileVersionArgs pVersionArgs = null)
        {
            if (pVersionArgs == null)
            {
                return await DownloadWithAlternatePath(pProjectNode, await pProjectNode.ProjectFile.GetWorkingCopyPath(), null);
            }

            var progressViewModel = new StudioProgressViewModel(StudioViewModel)
            {
                Title = CoreLoc.Translated.StrDownloading,
                CloseOnFinish = true
            };
            progressViewModel.Message(pProjectNode.Label ?? pProjectNode.ProjectFile.Info.Name);
            try
            {
                var downloadTask = Task.Run(async () =>
                {
                    bool downloaded;
                    using (var stream = File.Create(pVersionArgs.FilePath))
                    {
                        downloaded = await pProjectNode.ProjectFile.DownloadVersion(stream, progressViewModel.CancellationTokenSource.Token, S3Timeout,
                            pVersionArgs.RevisionId, pVersionArgs.RevisionCRC, (_, e) => progressViewModel.Progress = (float)e.Percent());
                    }
                    progressViewModel.Finished = true;
                    return downloaded;
                });

                if (!downloadTask.IsCompleted && !progressViewModel.HideDialog)
                {
                    StudioViewModel.Descriptor.DialogService.PresentProgressDialog(progressViewModel);
                }

                if (await downloadTask && !progressViewModel.CancellationTokenSource.IsCancellationRequested)
                {
                    return true;
                }
            }
            catch (Exception error)
            {
                Project?.Logger?.ErrorException($"Exception downloading revision {pVersionArgs.RevisionId} of {pProjectNode.ProjectFile.Info.Path}.", error);
                progressViewModel.Finished = true;
            }

            FileDelete(pVersionArgs.FilePath);
            return false;
        }

        /// <summary>
        /// Puts the new file in place of the project file's working copy (the descriptor's CreatePendingChange then
        /// records the change).
        /// </summary>
        public async Task ReplaceFile(IStudioProjectFile pFile, string pNewFilePath)
        {
            string workingCopy = await pFile.GetWorkingCopyPath();
            SetFileToNormal(workingCopy);
            File.Copy(pNewFilePath, workingCopy, true);
        }

        /// <summary>
        /// Shows a folder that the server added to the project: FolderAdded with its node, and whether its parent
        /// folder is collapsed.
        /// </summary>
        public Task RefreshFolderAdded(IStudioProjectFolder pFolderAdded)
        {
            if (FolderAdded == null)
                return Task.CompletedTask;

            var folderNode = FileTree.GetFolderNodeForPath(pFolderAdded.Info.Path);
            if (folderNode != null)
            {
                StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                {
                    FolderAdded(folderNode, !folderNode.Parent.IsExpanded);
                });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// A check-in, checkout or delete found the file no longer in the project or not checked out to this user:
        /// the user is told (a denied permission was told already), the file's open document is closed, and a missing
        /// file leaves the tree and the pending changes while otherwise its folder is reloaded from the server.
        /// </summary>
        public async Task HandleNotCheckedOutOrMissing(Exception pException, IProjectFileNode pFileNode)
        {
            if (pException == null || pFileNode == null)
            {
                return;
            }

            if (!(pException is PermissionDeniedException))
            {
                await DialogService.PresentMessage(pException.Message, DialogMessageEnum.Err);
            }
            await CloseWorkingCopy(pFileNode as ProjectFileNode);

            var parent = pFileNode.Parent as ProjectFolderNode;
            if (pException is ProjectDoesNotContainFileException)
            {
                Project.PendingChanges.RemoveById(pFileNode.ProjectFile.Info.Id.Value);
                if (parent != null)
                {
                    parent.RemoveChild(pFileNode);
                    parent.ProjectFolder.RemoveFile(pFileNode.ProjectFile);
                }
            }
            else if (parent != null)
            {
                await parent.ProjectFolder.GetContents(false);
                await parent.UpdateContents(false, false);
            }
            NotifyPropertyChanged(nameof(FileTree));
        }

        /// <summary>
        /// Whether the exception, or one it wraps, says that the disk is full.
        /// </summary>
        private static bool IsDiskFull(Exception pException)
        {
            for (Exception error = pException; error != null; error = error.InnerException)
            {
                if (error.HResult == ERROR_DISK_FULL || error.HResult == ERROR_HANDLE_DISK_FULL)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether a file in the folder or one of its subfolders is checked out, by anyone or to a session.
        /// </summary>
        private static bool HasCheckedOutChildFile(IStudioProjectFolder pFolder)
        {
            return pFolder.GetFiles().Any(pFile => pFile.Info.Status == ProjectFileState.CheckedOut
                                                   || pFile.Info.Status == ProjectFileState.CheckedOutByMe
                                                   || pFile.Info.Status == ProjectFileState.InSession)
                   || pFolder.GetFolders().Any(HasCheckedOutChildFile);
        }
    }
}
