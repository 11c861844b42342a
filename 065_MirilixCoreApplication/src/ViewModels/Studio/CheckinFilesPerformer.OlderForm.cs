/*
 * Checks a batch of project files in to the Studio server as new versions, in three stages. Run
 * resets the per-run state and gets one comment, either from the first argument or from a dialog.
 * Setup then copies each checked-out working copy to a temp file and opens a stream on it, stored
 * in FileStreamMap by file id. DoCheckin uploads those streams on a background task while a
 * progress dialog is shown, and records each success in CheckinSuccessList. Cleanup moves the
 * successful nodes over to project copies and syncs the local files, and Run closes the streams on
 * every exit path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model.ProjectItems;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class CheckinFilesPerformer
    {
        public CheckinFilesPerformer(StudioProjectViewModel pViewModel)
        {
            ProjectViewModel = pViewModel;

            // The logger stays null when the project or its logger is missing, so every later use
            // goes through the ?. operator.
            _logger = ProjectViewModel.Project?.Logger?.GetSubsystemLogger("CheckinFilesPerformer");
        }

        public StudioProjectViewModel ProjectViewModel { get; set; }

        public IProjectFileTree FileTree => ProjectViewModel.FileTree;

        public IStudioDialogService DialogService { get => ProjectViewModel.DialogService; }

        public IStudioProject Project => ProjectViewModel.Project;

        /// <summary>
        /// Each Reset creates a new one. Its cancellation token both stops the DoCheckin loop early
        /// and decides whether Run reports success.
        /// </summary>
        public StudioProgressViewModel ProgressViewModel { get; set; }

        /// <summary>
        /// Keyed by file id. A null value marks a file whose temp copy could not be opened, and
        /// DoCheckin skips it.
        /// </summary>
        public Dictionary<int, FileStream> FileStreamMap { get; set; }

        public List<string> TempPathList { get; set; }

        /// <summary>
        /// Holds the ids whose Checkin call returned without throwing. Cleanup acts only on these.
        /// </summary>
        private List<int> CheckinSuccessList { get; set; }

        public string Comment { get; set; }

        public bool IsMajor { get; set; }


        //=================================================
        public void Reset(List<CheckinFileArgs> pFileArgsList)
        {
            // Every per-run collection is replaced, so streams, temp paths and successes from an
            // earlier Run never carry into the next one. The comment is cleared here and filled
            // later by SetComment.
            _fileArgsList = pFileArgsList;

            Comment = "";
            FileStreamMap = new Dictionary<int, FileStream>();
            TempPathList = new List<string>();
            CheckinSuccessList = new List<int>();

            ProgressViewModel = new StudioProgressViewModel(ProjectViewModel.StudioViewModel)
            {
                CloseOnFinish = true
            };
        }

        //=================================================
        public async Task<bool> Run(List<CheckinFileArgs> pFileArgsList)
        {
            Reset(pFileArgsList);

            var success = false;

            // Always check Count, to avoid later indexing error
            if (_fileArgsList.Count == 0)
            {
                // With nothing to check in, Run returns false without showing any dialog.
                return success;
            }

            if (!SetComment())
            {
                return success;
            }

            // A comment that comes back null aborts the run before any file is touched, just as a
            // false SetComment does.
            if (null == Comment)
            {
                return success;
            }

            // The major/minor flag of the first entry applies to the whole batch.
            IsMajor = _fileArgsList[0].IsMajor;

            try
            {
                // We first get the working copies from the file nodes (not from the project)
                await Setup();

                await DoCheckin();

                await Cleanup();

                // Cleanup has already run for files uploaded before a cancel, yet the run as a
                // whole still reports false once cancelled.
                if (!ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                {
                    success = true;
                }

                return success;
            }
            catch (StudioException e)
            {
                // Only StudioException is turned into a message. Any other exception propagates
                // after the finally block closes the streams.
                DialogService.PresentMessage(e.Message, DialogMessageEnum.Err);

                return false;
            }
            finally
            {
                // This closes any stream still open if Setup or DoCheckin threw. DoCheckin has
                // normally closed them already, and closing a FileStream a second time does no
                // harm.
                CloseStreams();
            }
        }

        //=================================================
        private async Task Setup()
        {
            ProgressViewModel.Title = CoreLoc.Translated.StrUploadingDot3X;

            foreach (var args in _fileArgsList)
            {
                // Note that if the item in the _fileArgsList is from the inbox, the inbox file's working copy is different from the file in the project
                var localFileNode = FileTree.GetFileNodeForId(args.FileNode.ProjectFile.Info.Id.Value, FileTree.RootNode);
                // Swapping in the tree's own node means the status check, working-copy paths and
                // Cleanup below all act on that node.
                if (null != localFileNode)
                {
                    // If we found a local version of the file node, we'll use that regardless
                    args.FileNode = localFileNode;
                }

                // Only checked-out files get a stream. Other files get no map entry, so DoCheckin
                // passes over them and they never reach CheckinSuccessList.
                if (ProjectFileState.CheckedOut == args.FileNode.ProjectFile.Info.Status)
                {
                    //refresh working copy file
                    var path = await args.FileNode.ProjectFile.GetWorkingCopyPath();
                    if (!File.Exists(path))
                    {
                        await DialogService.PresentMessage("Working copy is not present",
                            DialogMessageEnum.None);
                        // The continue also skips the map entry, so this file is left out of the
                        // upload.
                        continue;
                    }

                    if (!(args.FileNode.ProjectFile is StudioProjectFileWorkingCopy))
                    {
                        // This makes sure the node holds a working-copy object before the upload.
                        // The same Info is reused, so the file id does not change.
                        args.FileNode.ProjectFile = Project.ProjectItemFactory.GetWorkingCopy(Project, Project.Connection, args.FileNode.ProjectFile.Info);
                    }

                    //handled dirty working copy
                    var descriptorDocument = ProjectViewModel.StudioViewModel.Descriptor.Documents[path];
                    // Saving happens before the copy below, so the uploaded file includes unsaved
                    // edits only when the caller set SaveIfDirty.
                    if (descriptorDocument != null && descriptorDocument.IsDirty && args.SaveIfDirty)
                    {
                        descriptorDocument.Save(DradeZa.Document.SaveTypeEnum.Incremental);
                    }

                    // GetTempFileName creates an empty file. Its path is recorded before the copy
                    // so that DoCheckin deletes it later even if the steps that follow fail.
                    var tempPath = Path.GetTempFileName();
                    TempPathList.Add(tempPath);

                    //Copy file before uploading, to ensure trasfering file is not editing
                    //by this or another application
                    File.Copy(path, tempPath, true);

                    FileStream stream = null;
                    try
                    {
                        // The temp file is opened with OpenOrCreate. If opening fails in either
                        // catch below, stream stays null and that null is still stored in the map.
                        stream = new FileStream(tempPath, FileMode.OpenOrCreate);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Most likely the file was checked out on a different machine using the same username
                        // meaning that we need to sync the local working copies of the project
                        var message = string.Format(CoreLoc.Translated.WarnFileCheckedOutOnDifferentMachine,
                            args.FileNode.ProjectFile.Info.Name);

                        await DialogService.PresentMessage(message, DialogMessageEnum.Warn);
                    }
                    catch (Exception e)
                    {
                        await DialogService.PresentMessage(e.Message, DialogMessageEnum.None);
                    }

                    // Add throws ArgumentException if the batch holds the same file id twice.
                    FileStreamMap.Add(args.FileNode.ProjectFile.Info.Id.Value, stream);
                    stream = null;
                }
            }
        }

        //=================================================
        private async Task DoCheckin()
        {
            // The upload loop runs on a thread-pool task so the progress dialog below can be shown
            // while it works. The dialog's cancellation is checked before each file.
            var checkinTask = Task.Run(async () =>
            {
                foreach (var args in _fileArgsList)
                {
                    if (ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    // Files skipped in Setup have no entry, and a null entry means the stream
                    // could not be opened. Both are passed over.
                    if (FileStreamMap.ContainsKey(args.FileNode.ProjectFile.Info.Id.Value))
                    {
                        var stream = FileStreamMap[args.FileNode.ProjectFile.Info.Id.Value];
                        if (null != stream)
                        {
                            ProgressViewModel.Message(args.FileNode.ProjectFile.Info.Name);
                            // Progress restarts at 0 for each file, and the handler maps each
                            // transfer event's percent onto the same bar.
                            ProgressViewModel.Progress = 0;

                            var comment = new CommentDto
                            {
                                Comment = Comment
                            };

                            EventHandler<TransferEventArgs> progressHandler = (sender, tei) =>
                            {
                                ProgressViewModel.Progress = (float)tei.Percent();
                            };

                            Exception checkinException = null;
                            try
                            {
                                // A false return stops the whole loop, so the remaining files are
                                // not sent and are missing from CheckinSuccessList. The closing,
                                // deleting and Finished steps after the loop still run.
                                if (!await args.FileNode.ProjectFile.Checkin(IsMajor, stream, comment, ProgressViewModel.CancellationTokenSource.Token, ProjectViewModel.S3Timeout, progressHandler))
                                {
                                    break;
                                }
                            }
                            catch (ProjectItemCheckedOutException ex)
                            {
                                //to avoid ex in wokring pane. remove this after 2.2.1.0 since
                                //checkedin new version will automatically handled this.
                                checkinException = ex;
                            }
                            catch (ProjectDoesNotContainFileException ex)
                            { //better to be handle silently
                                checkinException = ex;
                            }
                            catch (PermissionDeniedException ex)
                            {
                                // Permission errors are the only ones shown to the user here.
                                // Every exception is kept in checkinException for the handling
                                // below.
                                DialogService.PresentMessage(CoreLoc.Translated.StrPermissionDenied,
                                    DialogMessageEnum.Err);
                                checkinException = ex;
                            }
                            catch (Exception ex)
                            {
                                checkinException = ex;
                            }

                            // Each stream is closed right after its own upload, whether the upload
                            // succeeded or threw, so its temp file can be deleted after the loop.
                            stream.Close();

                            if (null == checkinException)
                            {
                                CheckinSuccessList.Add(args.FileNode.ProjectFile.Info.Id.Value);
                            }
                            else
                            {
                                // Each failed file is passed to the view model's handler together
                                // with its exception, which may be one of the types caught above
                                // or any other.
                                await ProjectViewModel.HandleNotCheckedOutOrMissing(checkinException, args.FileNode);
                            }

                            if (null != checkinException)
                            {
                                _logger?.ErrorException("Exception while checking in file", checkinException);
                            }

                            // This is raised once per processed file, so the tree refreshes its
                            // statuses as the batch advances.
                            ProjectViewModel.NotifyPropertyChanged(nameof(ProjectViewModel.FileTree));

                            checkinException = null;
                        }
                    }
                }

                // This point is reached when the loop ends normally, on cancel, or after a false
                // Checkin. Setting Finished then lets the dialog close, because Reset set
                // CloseOnFinish.
                CloseStreams();

                foreach (var path in TempPathList)
                {
                    StudioProjectViewModel.FileDelete(path);
                }

                ProgressViewModel.Finished = true;
            });

            // The dialog is shown only after the task has started. Awaiting the task afterwards
            // means Run goes on to Cleanup only once every upload is done.
            DialogService.PresentProgressDialog(ProgressViewModel);

            await checkinTask;
        }

        // inside the cleanup method, this is being done in the current way:
        // after checking in a file, the working copy is retrieved from the server,
        // and the local copy is updated as well; if the file names are the same
        // (which should generally be the case), then this copy action is unnecessary.
        //=================================================
        private async Task Cleanup()
        {
            foreach (var args in _fileArgsList)
            {
                if (CheckinSuccessList.Contains(args.FileNode.ProjectFile.Info.Id.Value))
                {
                    // Each successful file switches from its working-copy object to a project copy
                    // with the same Info, which is then registered in the repository.
                    args.FileNode.ProjectFile = Project.ProjectItemFactory.GetProjectCopy(Project, Project.Connection, args.FileNode.ProjectFile.Info);
                    Project.FileRepository.AddOrUpdate(args.FileNode.ProjectFile);

                    if (args.PostAction != null)
                    {
                        // PostAction runs after the repository update and before the local files
                        // are synced.
                        args.PostAction();
                    }

                    var workingCopy = await args.FileNode.ProjectFile.GetWorkingCopyPath();
                    var projectCopy = await args.FileNode.ProjectFile.GetProjectCopyPath();

                    // if FileTransition is not null than it was a replace & we don't want to copy a working copy arbitrarily

                    if (!string.Equals(workingCopy, projectCopy, StringComparison.CurrentCultureIgnoreCase) && ProjectViewModel.StudioViewModel.Descriptor.FileTransition == null)
                    {
                        //dispense readonly attribute from file.
                        if (File.Exists(projectCopy))
                        {
                            File.SetAttributes(projectCopy, FileAttributes.Normal);
                        }

                        // This copy runs only when the two paths differ (compared ignoring case)
                        // and no file transition is pending. It overwrites the project copy with
                        // the working copy, and the attribute reset above lets it overwrite a
                        // read-only file.
                        File.Copy(workingCopy, projectCopy, true);

                        if (args.RefreshWorkingCopy)
                        {
                            await ProjectViewModel.UpdateWorkingCopy(args.FileNode, projectCopy, workingCopy);
                        }

                        // The project copy is deleted once it has served as the source for
                        // UpdateWorkingCopy.
                        StudioProjectViewModel.FileDelete(projectCopy);
                    }

                    // Pending changes are cleared for every successful file, whether or not the
                    // copy branch ran.
                    Project.PendingChanges.RemoveById(args.FileNode.ProjectFile.Info.Id.Value);
                }
            }
        }

        //=================================================
        private bool SetComment()
        {
            var commentWasSet = false;
            // Only the first entry's path and CheckInComment are used, because one comment applies
            // to the whole batch.
            var path = ProjectViewModel.GetRemoteFilePath(_fileArgsList[0].FileNode);

            if (null == _fileArgsList[0].CheckInComment)
            {
                // Comment and commentWasSet are set only inside the callback. If the callback has
                // not run by the time this method returns, it returns false and Run stops.
                DialogService.PresentCheckinCommentDialog(text =>
                {
                    Comment = text;
                    commentWasSet = true;
                },
                path);
            }
            else
            {
                Comment = _fileArgsList[0].CheckInComment;
                commentWasSet = true;
            }

            return commentWasSet;
        }

        private void CloseStreams()
        {
            foreach (var stream in FileStreamMap.Values)
            {
                // The ?. operator skips the null values left by streams that failed to open.
                stream?.Close();
            }
        }

        private List<CheckinFileArgs> _fileArgsList;
        private readonly IStudioLogger _logger;
    }
}
