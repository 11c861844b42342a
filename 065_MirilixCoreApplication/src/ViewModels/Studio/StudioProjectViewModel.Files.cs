using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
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

        /// <summary>
        /// The project is offline and the file has no local copy: asks the user to work online, and if so takes the
        /// project online. True when the project is online afterwards.
        /// </summary>
        private async Task<bool> RequestOnlineIfOffline()
        {
            if (Project.Online())
            {
                return true;
            }
            if (!await DialogService.PresentAlertViewYesNoAsync(CoreLoc.Translated.StrWorkOnline, CoreLoc.Translated.ErrStrFileIsNotInOfflineCache, YesNoDialogType.None))
            {
                return false;
            }
            try
            {
                await Project.JoinOnline();
            }
            catch (StudioException ex)
            {
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
            return Project.Online();
        }

        /// <summary>
        /// The node's document is open already: with pRefreshDms its source takes the node's conflict and rogue-edit
        /// state again, and with pActivateDocument it becomes the active document.
        /// </summary>
        private void UpdateOpenedFile(IProjectFileNode pProjectNode, bool pActivateDocument, bool pRefreshDms)
        {
            Document document = Documents[pProjectNode.WorkingCopyPath];
            if (document == null)
            {
                return;
            }
            if (pRefreshDms && document.DMSDocument is ProjectDocumentSource source)
            {
                pProjectNode.Refresh();
                source.IsInConflict = pProjectNode.IsInConflict;
                source.IsRogueEdit = pProjectNode.IsRogueEdit;
                source.IsReadOnlyCopy = DocumentForNodeIsReadOnly(pProjectNode);
            }
            if (pActivateDocument)
            {
                Documents.ActivateNewDocument(document);
            }
        }

        /// <summary>
        /// Downloads the project file's server copy to pPath (see the other form) and copies it to givenFileName, the
        /// name the user gave it, when that is another path; with shouldOpenDownloadedCopy that copy is opened. False
        /// when the download did not complete.
        /// </summary>
        public async Task<bool> DownloadFile(string pPath, IStudioProjectFile pProjectFile, StudioProgressViewModel pProgressViewModel, string givenFileName, bool shouldOpenDownloadedCopy)
        {
            string target = string.IsNullOrEmpty(givenFileName) ? pPath : givenFileName;
            if (!await DownloadFile(pPath, pProjectFile, pProgressViewModel, Path.GetFileName(target)))
            {
                return false;
            }
            if (!string.Equals(target, pPath, StringComparison.OrdinalIgnoreCase))
            {
                SetFileToNormal(target);
                File.Copy(pPath, target, true);
            }
            if (shouldOpenDownloadedCopy)
            {
                Documents.Open(target, false, out var _, CancellationToken.None);
            }
            return true;
        }

        /// <summary>
        /// Uploads the local file into the folder, showing its name and the fraction sent in the progress dialog, which
        /// also cancels it; with pFinishProgress the dialog is marked finished at the end. Returns the new file's node,
        /// or null when nothing was uploaded.
        /// </summary>
        private async Task<IProjectFileNode> UploadFile(string pPath, IProjectFolderNode pParent, StudioProgressViewModel pProgressViewModel, bool pFinishProgress)
        {
            try
            {
                if (string.IsNullOrEmpty(pPath) || pParent == null || !File.Exists(pPath))
                {
                    return null;
                }

                string fileName = Path.GetFileName(pPath);
                var cancelToken = pProgressViewModel?.CancellationTokenSource.Token ?? CancellationToken.None;
                if (pProgressViewModel != null)
                {
                    pProgressViewModel.Message(fileName);
                    pProgressViewModel.Progress = 0f;
                }

                IStudioProjectFile projectFile;
                using (var stream = File.OpenRead(pPath))
                {
                    projectFile = await pParent.ProjectFolder.AddFile(fileName, stream, null, cancelToken, S3Timeout, (_, e) =>
                    {
                        if (pProgressViewModel != null)
                        {
                            pProgressViewModel.Progress = (float)e.Percent();
                        }
                    });
                }
                return projectFile == null ? null : pParent.AddChild(projectFile);
            }
            catch (StudioException ex)
            {
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                return null;
            }
            finally
            {
                if (pFinishProgress && pProgressViewModel != null)
                {
                    pProgressViewModel.Finished = true;
                }
            }
        }

        /// <summary>
        /// Refreshes the file's working copy from pSourcePath (the project copy of what was checked in). An open
        /// document of the working copy keeps its file unless pReloadDoc is set and it has no unsaved changes: then it
        /// is closed, the copy made and the document opened again. The node then reads its local state again.
        /// </summary>
        public Task UpdateWorkingCopy(IProjectFileNode pFileNode, string pSourcePath, string pWorkingCopy, bool pReloadDoc)
        {
            if (!string.Equals(pSourcePath, pWorkingCopy, StringComparison.OrdinalIgnoreCase) && File.Exists(pSourcePath))
            {
                Document document = Documents[pWorkingCopy];
                if (document == null || (pReloadDoc && !document.IsDirty))
                {
                    var source = document?.DMSDocument;
                    if (document != null)
                    {
                        Documents.Close(document);
                    }
                    if (File.Exists(pWorkingCopy))
                    {
                        File.SetAttributes(pWorkingCopy, FileAttributes.Normal);
                    }
                    File.Copy(pSourcePath, pWorkingCopy, true);
                    if (document != null)
                    {
                        Documents.Open(pWorkingCopy, false, out var _, false, source, default, CancellationToken.None);
                    }
                }
            }
            pFileNode.Refresh();
            pFileNode.RaiseLocalCopyChanged();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The working copy on disk changed under its open document: with pReloadDoc the document is closed and
        /// opened again from the working copy, keeping its project source.
        /// </summary>
        private Task UpdateOpenedLocalCopy(string pWorkingCopy, bool pReloadDoc)
        {
            Document document = Documents[pWorkingCopy];
            if (document == null || !pReloadDoc || document.IsDirty)
            {
                return Task.CompletedTask;
            }
            var source = document.DMSDocument;
            Documents.Close(document);
            Documents.Open(pWorkingCopy, false, out var _, false, source, default, CancellationToken.None);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A copy at pPath needs a download from the server when it is missing or its CRC differs from the
        /// server's CRC of pFile.
        /// </summary>
        public static bool FileNeedsDownload(IStudioProjectFile pFile, string pPath)
        {
            if (string.IsNullOrEmpty(pPath) || !File.Exists(pPath))
            {
                return true;
            }
            return !pFile.CheckCRCNonAsync(pFile.Info.CRC, pPath);
        }
    }
}
