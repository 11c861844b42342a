/*
 * Checks in a batch of checked-out project files: Run resets per-run state, takes one comment and
 * the major flag for the whole batch, then calls Setup, DoCheckin and Cleanup in that order. Setup
 * copies each working copy to a temp file and opens a stream on it, keyed by file id. DoCheckin
 * uploads those streams on a background task while a progress dialog is shown, and records the ids
 * that succeed. Cleanup then updates only the files that succeeded. The stream map, temp path list
 * and success list are shared across the three steps, and Reset rebuilds them at the start of each
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Capture;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using CommentDto = Mirilix.Studio.API.Model.CommentDto;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class CheckinFilesPerformer
    {
        public CheckinFilesPerformer(StudioProjectViewModel pViewModel)
        {
            ProjectViewModel = pViewModel;
            // The logger is reached through null-conditional calls, so _logger is null when the
            // project or its logger is missing; its one later use goes through ?. for that reason.
            _logger = pViewModel.Project?.Logger?.GetSubsystemLogger("CheckinFilesPerformer");
        }

        public StudioProjectViewModel ProjectViewModel { get; set; }

        public IProjectFileTree FileTree => ProjectViewModel.FileTree;

        public IStudioDialogService DialogService => ProjectViewModel.DialogService;

        public IStudioProject Project => ProjectViewModel.Project;

        public StudioProgressViewModel ProgressViewModel { get; set; }

        /// <summary>
        /// Maps file id to the stream on its temp copy; a null value means the stream could not be
        /// opened, and DoCheckin skips both null entries and ids that are absent.
        /// </summary>
        public Dictionary<int, FileStream> FileStreamMap { get; set; }

        public List<string> TempPathList { get; set; }

        /// <summary>
        /// Ids of files whose Checkin call finished without an exception; Cleanup acts only on
        /// these.
        /// </summary>
        private List<int> CheckinSuccessList { get; set; }

        public string Comment { get; set; }

        public bool IsMajor { get; set; }

        /// <summary>
        /// Replaces every per-run collection and the progress view model, so nothing from an
        /// earlier Run carries over; CloseOnFinish is set before DoCheckin later marks the progress
        /// Finished.
        /// </summary>
        public void Reset(List<CheckinFileArgs> pFileArgsList)
        {
            _fileArgsList = pFileArgsList;
            Comment = "";
            FileStreamMap = new Dictionary<int, FileStream>();
            TempPathList = new List<string>();
            CheckinSuccessList = new List<int>();
            ProgressViewModel = new StudioProgressViewModel(ProjectViewModel.StudioViewModel);
            ProgressViewModel.CloseOnFinish = true;
        }

        public async Task<bool> Run(List<CheckinFileArgs> pFileArgsList)
        {
            Reset(pFileArgsList);
            bool result = false;

            if (_fileArgsList.Count == 0)
            {
                return result;
            }

            // SetComment returns false when the comment dialog did not invoke its callback before
            // returning, and the run then ends with false.
            if (!SetComment())
            {
                return result;
            }

            // Comment is null here only if the dialog callback supplied null; the run stops
            // without uploading anything.
            if (Comment == null)
            {
                return result;
            }

            // Like the comment, the major flag comes from the first entry only and applies to
            // every file in the batch.
            IsMajor = _fileArgsList[0].IsMajor;
            try
            {
                await Setup();
                await DoCheckin();
                await Cleanup();
                // A cancelled upload still runs Cleanup for files that finished before
                // cancellation, but Run reports false.
                if (ProgressViewModel.CancellationTokenSource.IsCancellationRequested == false)
                {
                    result = true;
                }

                return result;
            }
            catch (StudioException Ex)
            {
                // Only StudioException is caught here; its message is shown and the run reports
                // false, while other exceptions propagate after the finally block closes the
                // streams.
                DialogService.PresentMessage(Ex.Message, DialogMessageEnum.Err);
                return false;
            }
            finally
            {
                // Runs on success, failure or exception; streams already closed in DoCheckin are
                // closed again here, which FileStream tolerates.
                CloseStreams();
            }
        }

        private async Task Setup()
        {
            ProgressViewModel.Title = CoreLoc.Translated.StrUploadingDot3X;
            foreach (CheckinFileArgs args in _fileArgsList)
            {
                // Looks up the current node for the same id from the tree root; when none is
                // found, the node passed in is kept.
                IProjectFileNode fileNode =
                    FileTree.GetFileNodeForId(args.FileNode.ProjectFile.Info.Id.Value, FileTree.RootNode);
                if (fileNode != null)
                {
                    args.FileNode = fileNode;
                }

                // Only checked-out files get a temp copy and a stream; other files are never added
                // to FileStreamMap, so DoCheckin skips them.
                if (args.FileNode.ProjectFile.Info.Status == ProjectFileState.CheckedOut)
                {
                    string key = await args.FileNode.ProjectFile.GetWorkingCopyPath();
                    // A missing working copy shows a message and skips the file, leaving it out of
                    // the map.
                    if (File.Exists(key) == false)
                    {
                        await DialogService.PresentMessage("Working copy is not present", DialogMessageEnum.None);
                        continue;
                    }

                    // Checkin is later called on ProjectFile, so an instance that is not a working
                    // copy is swapped for one built from the same Info.
                    if (args.FileNode.ProjectFile is StudioProjectFileWorkingCopy == false)
                    {
                        args.FileNode.ProjectFile =
                            Project.ProjectItemFactory.GetWorkingCopy(Project, Project.Connection,
                                args.FileNode.ProjectFile.Info);
                    }

                    // Documents are looked up by working copy path; an open, dirty document is
                    // saved first when SaveIfDirty is set, so its edits reach the file that is
                    // copied next.
                    Document document = ProjectViewModel.StudioViewModel.Descriptor.Documents[key];
                    if (document != null && document.IsDirty && args.SaveIfDirty)
                    {
                        document.Save(Document.SaveTypeEnum.ExistingFile);
                    }

                    // GetTempFileName creates an empty file, so the copy needs overwrite: true or
                    // File.Copy would throw because the destination exists; the path is recorded
                    // first so DoCheckin deletes it whether or not the open succeeds.
                    string tempFile = Path.GetTempFileName();
                    TempPathList.Add(tempFile);
                    File.Copy(key, tempFile, overwrite: true);
                    FileStream stream = null;
                    try
                    {
                        stream = new FileStream(tempFile, FileMode.OpenOrCreate);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        string msg =
                            string.Format(CoreLoc.Translated.WarnFileCheckedOutOnDifferentMachine,
                                args.FileNode.ProjectFile.Info.Name);
                        await DialogService.PresentMessage(msg, DialogMessageEnum.Warn);
                    }
                    catch (Exception ex)
                    {
                        await DialogService.PresentMessage(ex.Message, DialogMessageEnum.None);
                    }

                    // Added even when the open failed, with a null stream that DoCheckin skips;
                    // from here on the map holds the stream and CloseStreams closes it.
                    FileStreamMap.Add(args.FileNode.ProjectFile.Info.Id.Value, stream);
                    stream = null;
                }
            }
        }

        /// <summary>
        /// The upload loop runs on a thread-pool task so the progress dialog can be presented by
        /// the caller while files upload; the method completes only when the loop, the stream
        /// closing and the temp file deletion are done.
        /// </summary>
        private async Task DoCheckin()
        {
            var uploadTask = Task.Run(async () =>
            {
                foreach (CheckinFileArgs args in _fileArgsList)
                {
                    // Cancellation is checked once per file; the token is also passed to Checkin,
                    // so an upload in progress can observe it.
                    if (ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    if (FileStreamMap.ContainsKey(args.FileNode.ProjectFile.Info.Id.Value) == false)
                    {
                        continue;
                    }

                    FileStream stream = FileStreamMap[args.FileNode.ProjectFile.Info.Id.Value];
                    if (stream == null)
                    {
                        continue;
                    }

                    ProgressViewModel.Message(args.FileNode.ProjectFile.Info.Name);
                    ProgressViewModel.Progress = 0f;
                    CommentDto comment = new CommentDto
                    {
                        Comment = Comment
                    };
                    // Reports the transfer percentage for the current file into Progress, which
                    // was reset to 0 above for each file.
                    var callback = new EventHandler<TransferEventArgs>((_, e) =>
                    {
                        ProgressViewModel.Progress = (float) e.Percent();
                    });
                    Exception checkinException = null;
                    try
                    {
                        bool result = await args.FileNode.ProjectFile.Checkin(IsMajor, stream, comment,
                            ProgressViewModel.CancellationTokenSource.Token, ProjectViewModel.S3Timeout, callback);
                        // A false result without an exception stops the whole batch; this file's
                        // id is not recorded, and its stream stays open until CloseStreams below.
                        if (result == false)
                        {
                            break;
                        }
                    }
                    catch (ProjectItemCheckedOutException ex)
                    {
                        checkinException = ex;
                    }
                    catch (ProjectDoesNotContainFileException ex)
                    {
                        checkinException = ex;
                    }
                    catch (PermissionDeniedException ex)
                    {
                        // A permission denial also shows a message; like every other exception, it
                        // is recorded and handled below rather than ending the loop.
                        DialogService.PresentMessage(CoreLoc.Translated.StrPermissionDenied, DialogMessageEnum.Err);
                        checkinException = ex;
                    }
                    catch (Exception ex)
                    {
                        checkinException = ex;
                    }

                    // Each stream is closed right after its upload attempt, whether or not it
                    // succeeded.
                    stream.Close();
                    if (checkinException == null)
                    {
                        CheckinSuccessList.Add(args.FileNode.ProjectFile.Info.Id.Value);
                    }
                    else
                    {
                        // Every recorded exception type, not only the not-checked-out and
                        // missing-file cases, is passed with the node to
                        // HandleNotCheckedOutOrMissing and then logged.
                        await ProjectViewModel.HandleNotCheckedOutOrMissing(checkinException, args.FileNode);
                    }

                    if (checkinException != null)
                    {
                        _logger?.ErrorException("Exception while checking in file", checkinException);
                    }

                    ProjectViewModel.NotifyPropertyChanged("FileTree");
                    checkinException = null;
                }

                // Closes any streams left open by files that were skipped, stopped or never
                // reached, before their temp files are deleted.
                CloseStreams();

                foreach (string item in TempPathList)
                {
                    StudioProjectViewModel.FileDelete(item);
                }

                ProgressViewModel.Finished = true;
            });
            // Presented after the task has started, so the loop may already be updating
            // ProgressViewModel.
            DialogService.PresentProgressDialog(ProgressViewModel);
            await uploadTask;
        }

        private async Task Cleanup()
        {
            // Iterates the argument list in order but acts only on ids in CheckinSuccessList.
            foreach (CheckinFileArgs args in _fileArgsList)
            {
                if (CheckinSuccessList.Contains(args.FileNode.ProjectFile.Info.Id.Value) == false)
                {
                    continue;
                }

                // After check-in, the node's file becomes a project copy built from the same Info
                // and is stored in the repository before PostAction runs.
                args.FileNode.ProjectFile = Project.ProjectItemFactory.GetProjectCopy(Project, Project.Connection,
                    args.FileNode.ProjectFile.Info);
                Project.FileRepository.AddOrUpdate(args.FileNode.ProjectFile);
                if (args.PostAction != null)
                {
                    args.PostAction();
                }

                string workingCopy = await args.FileNode.ProjectFile.GetWorkingCopyPath();
                string projectCopy = await args.FileNode.ProjectFile.GetProjectCopyPath();

                // The copy-back happens only when the two paths differ ignoring case and the
                // descriptor has no FileTransition; equal paths leave nothing to copy.
                if (string.Equals(workingCopy, projectCopy,
                    System.StringComparison.CurrentCultureIgnoreCase) == false &&
                    ProjectViewModel.StudioViewModel.Descriptor.FileTransition == null)
                {
                    if (File.Exists(projectCopy))
                    {
                        // Attributes are reset to Normal because File.Copy with overwrite cannot
                        // replace a read-only destination.
                        File.SetAttributes(projectCopy, FileAttributes.Normal);
                    }

                    File.Copy(workingCopy, projectCopy, overwrite: true);
                    if (args.RefreshWorkingCopy)
                    {
                        await ProjectViewModel.UpdateWorkingCopy(args.FileNode, projectCopy, workingCopy, false);
                    }

                    // The project copy is deleted only after it has served as the source for
                    // UpdateWorkingCopy when RefreshWorkingCopy is set.
                    StudioProjectViewModel.FileDelete(projectCopy);
                }

                // Open capture image documents whose host file name equals the working copy path,
                // compared case-sensitively, are closed with all three Close flags false.
                List<CaptureImageDocument> list = ProjectViewModel.Documents
                    .Where(a => a.RemoteDocument is CaptureImageDocument).Select(a => a.RemoteDocument)
                    .OfType<CaptureImageDocument>().ToList();
                foreach (var captureDocument in list)
                {
                    if (captureDocument.HostDocument.BaseFileName == workingCopy)
                    {
                        captureDocument.Document.Documents.Close(captureDocument.Document, false, false, false);
                    }
                }

                Project.PendingChanges.RemoveById(args.FileNode.ProjectFile.Info.Id.Value);
            }
        }

        /// <summary>
        /// A preset comment on the first entry is used directly; otherwise the check-in dialog is
        /// shown for the first file's remote path, and commentWasSet becomes true only if its
        /// callback runs before PresentCheckinCommentDialog returns.
        /// </summary>
        private bool SetComment()
        {
            bool commentWasSet = false;
            string fileLocation = ProjectViewModel.GetRemoteFilePath(_fileArgsList[0].FileNode);
            if (_fileArgsList[0].Comment == null)
            {
                DialogService.PresentCheckinCommentDialog((text) =>
                {
                    Comment = text;
                    commentWasSet = true;
                }, fileLocation);
            }
            else
            {
                Comment = _fileArgsList[0].Comment;
                commentWasSet = true;
            }

            return commentWasSet;
        }

        private void CloseStreams()
        {
            foreach (var stream in FileStreamMap.Values)
            {
                stream?.Close();
            }
        }

        /// <summary>
        /// Set by Reset at the start of each Run and read by every step.
        /// </summary>
        private List<CheckinFileArgs> _fileArgsList;


        private readonly Mirilix.Core.Utilities.Studio.Log.IStudioLogger _logger;
    }
}
