/*
 * Finalizes a studio session: it optionally builds a report, then, when the save option asks for
 * it, downloads every session document, checks each destination, saves each document to a
 * GUID-named file in a per-session temporary folder, and finally copies or hands those files to
 * their destinations. FinishSession is the only public entry point and drives the other methods in
 * a fixed order. Progress goes to the shared progress view model in equal steps, and a
 * cancellation token from that view model is checked between steps. After FinishSession returns,
 * SwitchToProjects, HasProjectFiles and ProjectId tell the caller whether project work took place.
 * A failure sets the failed title and leaves FinishSession as an OperationCanceledException.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    public class SessionFinalizer
    {
        private readonly StudioSession _session;
        private readonly FinalizeSessionConfig _config;
        private readonly SessionReportOptions _reportOptions;

        /// <summary>
        /// Separate documents model into which session documents are saved before delivery, so
        /// nothing opens in the user's view; the constructor hooks the caller's password and error
        /// handlers onto it.
        /// </summary>
        private readonly Documents _tempDocuments = new Documents();
        private readonly Documents _userVisibleDocuments;
        private readonly HandlerDocumentPassword _getPassword;
        private readonly HandlerString _showError;
        /// <summary>
        /// Temp file path to configured destination path, filled by SaveDocument and walked once
        /// all saves are done.
        /// </summary>
        private readonly Dictionary<string, string> _tempPathToPathMap = new Dictionary<string, string>();
        private readonly StudioProgressViewModel _progressViewModel;
        private readonly StudioViewModel _studioViewModel;
        private readonly int _thingsToDo;
        /// <summary>
        /// Comes from the progress view model's source, so pressing Cancel makes the next
        /// ThrowIfCancellationRequested call throw.
        /// </summary>
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Keyed by the document's temp path; filled during verification for project-bound
        /// documents and read during delivery to find the project and item path.
        /// </summary>
        private readonly Dictionary<string, StudioSessionDocument.SessionDocumentProjectInformation> ProjectFileInfo = new Dictionary<string, StudioSessionDocument.SessionDocumentProjectInformation>();

        private IStudioDialogService dialogService => _studioViewModel.Descriptor.DialogService;
        /// <summary>
        /// Example: 3 documents with the report enabled give 3 * 2 + 1 = 7 steps, so each step adds
        /// 1/7; Math.Max keeps the divisor at 1 when there are no documents and no report.
        /// </summary>
        private float ProgressIncrement => 1.0f / Math.Max(_thingsToDo, 1);
        /// <summary>
        /// Caches one temp path per document so verification and saving agree on the same key.
        /// </summary>
        private readonly Dictionary<StudioSessionDocument, string> tempPaths = new Dictionary<StudioSessionDocument, string>();
        /// <summary>
        /// The session id in the folder name keeps different sessions' temp files apart; the path
        /// is rebuilt on every access.
        /// </summary>
        private string TempFolderPath => Path.Combine(System.IO.Path.GetTempPath(), $@"Mirilix Software/Revu/SessionFinalizationTempFolder{_session.Id.Value}");
        public bool SwitchToProjects { get; private set; } = false;
        public bool HasProjectFiles { get; private set; } = false;
        public string ProjectId { get; private set; } = null;

        /// <param name="session">
        /// Studio session to perform the finalization actions on.</param>
        /// <param name="config">
        /// Configuration info. Determines whether and where the session's documents are saved, and whether
        /// they are reopened afterwards.</param>
        /// <param name="userVisibleDocuments">
        /// Documents model with which the user can see and interact.</param>
        public SessionFinalizer(StudioSession session, FinalizeSessionConfig config,
            Documents userVisibleDocuments, HandlerDocumentPassword getPassword, HandlerString showError,
            StudioProgressViewModel progressViewModel, StudioViewModel studioViewModel)
        {
            _session = session;
            _config = config;
            _reportOptions = config.ReportOptions;
            _userVisibleDocuments = userVisibleDocuments;
            _getPassword = getPassword;
            _showError = showError;
            // Password prompts and errors raised while saving into the temp documents reach the
            // caller's handlers.
            _tempDocuments.OnPromptPassword += _getPassword;
            _tempDocuments.OnError += _showError;
            _progressViewModel = progressViewModel;
            _studioViewModel = studioViewModel;

            _progressViewModel.Title = CoreLoc.Translated.StrFinalizingYourSession;
            _thingsToDo =
                // * 2 for each document: retrieve and save. Then one more step for the report, if enabled.
                _session.Documents.Count() * 2 + (_reportOptions.Enabled == true ? 1 : 0);
            _cancellationToken = _progressViewModel.CancellationTokenSource.Token;
            _progressViewModel.IsBusy = true; // Changes OK/Cancel to a singular "Cancel" button.
        }

        public async Task FinishSession()
        {
            // Awaiting a short delay returns an unfinished task to the caller before any
            // finalization work starts.
            await Task.Delay(1);

            try
            {
                _cancellationToken.ThrowIfCancellationRequested();

                // The report is built before any document is saved, and its progress step is
                // counted before generation begins.
                if (_reportOptions.Enabled)
                {
                    _progressViewModel.Progress += ProgressIncrement;
                    _progressViewModel.Message(String.Format(CoreLoc.Translated.StrGeneratingReportFormatEllipses, Path.GetFileName(_reportOptions.FullPath)));
                    var reportGenerator = new SessionReportGenerator(_session, _userVisibleDocuments);
                    await reportGenerator.CreateReport(_reportOptions, _getPassword, _showError);
                }

                _cancellationToken.ThrowIfCancellationRequested();

                // Only these two options save documents; the temp folder is deleted in the finally
                // whether saving succeeds or throws.
                if (_config.SaveOption == SaveOption.SaveAndOverwrite || _config.SaveOption == SaveOption.SaveToSpecifiedFolder)
                {
                    try
                    {
                        await SaveDocuments();
                    }
                    finally { DeleteTempDirectory(); }
                }

                // A null ProjectId means no document was verified as project-bound; for options
                // other than overwrite, the session's associated project, if it has one, is still
                // recorded for the caller.
                if (ProjectId == null && _config.SaveOption != SaveOption.SaveAndOverwrite)
                {
                    var associatedProject = await _session.GetAssociatedProjectID();
                    if (!string.IsNullOrEmpty(associatedProject))
                    {
                        HasProjectFiles = true;
                        ProjectId = associatedProject;
                    }
                }

                _progressViewModel.IsBusy = false; // Changes the "Cancel" button back to "OK".
                _progressViewModel.Title = CoreLoc.Translated.StrFeatureStatusCompleted;
                _progressViewModel.Finished = true;
                _progressViewModel.Progress = _progressViewModel.MaxProgress;
            }
            catch (Exception e)
            {
                if (!(e is OperationCanceledException))
                {
                    _studioViewModel.Descriptor.DialogService.PresentMessage(e.Message, DialogMessageEnum.Err);
                }
                _progressViewModel.Message($"Finalization failed: {e.Message}");
                _studioViewModel?.StudioLogger?.WarnException.Invoke("Finalization failed", e);
                CancelAndClose();
                throw;
            }
        }
        /// <summary>
        /// Marks the progress as finished with the failed title and always throws
        /// OperationCanceledException, so nothing after a call to it runs.
        /// </summary>
        private void CancelAndClose()
        {
            _progressViewModel.Title = CoreLoc.Translated.StrFinalizationFailed;
            _progressViewModel.Finished = true;
            throw new OperationCanceledException();
        }

        /// <summary>
        /// Runs four passes in order: download all, verify all destinations, save all to temp
        /// files, then deliver. Because every destination is verified first, one unusable
        /// destination stops the run before any document is saved or copied.
        /// </summary>
        private async Task SaveDocuments()
        {
            foreach (var sd in _session.Documents)
            {
                _cancellationToken.ThrowIfCancellationRequested();
                _progressViewModel.Message(string.Format(CoreLoc.Translated.StrDownloadingDot3X, sd.Id.name));
                await sd.EnsureDownloaded();
                _progressViewModel.Progress += ProgressIncrement;
            }

            // The folder must exist before SaveDocument writes temp files into it.
            if (!Directory.Exists(TempFolderPath)) { Directory.CreateDirectory(TempFolderPath); }

            _cancellationToken.ThrowIfCancellationRequested();
            _progressViewModel.Message(CoreLoc.Translated.StrVerifyingThatDocumentsCanBeSavedToDestination);
            foreach (var sd in _session.Documents)
            {
                _cancellationToken.ThrowIfCancellationRequested();
                await VerifyDocumentDestinationIsWriteable(sd);
            }

            foreach (var sd in _session.Documents)
            {
                _cancellationToken.ThrowIfCancellationRequested();
                await this.SaveDocument(sd);
            }

            foreach (var pathPair in _tempPathToPathMap)
            {
                var sourcePath = pathPair.Key;
                var originalDestinationPath = pathPair.Value;
                // destinationPath can be replaced by a working-tree or checked-out path, while
                // originalDestinationPath keeps the configured value for the reopen check below.
                var destinationPath = pathPair.Value;

                // The literal names "Studio Projects" and "Mirilix Studio Projects" mark a
                // document that goes back to its project as a pending change instead of being
                // copied.
                if (destinationPath == "Studio Projects" || destinationPath == "Mirilix Studio Projects")
                {
                    // This entry exists because verification stored it under the same cached temp
                    // path.
                    var projectFileInfo = ProjectFileInfo[sourcePath];
                    var projectViewModel = _studioViewModel.ActiveProjects[projectFileInfo.Id.ProjectId.Value];

                    // Resolves the item's local working-tree location for the current user; an
                    // open document at that location is closed before the pending change is
                    // created from the temp file.
                    destinationPath = await projectViewModel.Project.PathsProvider.HierarchicalPathProvider.ComputeWorkingTreePath(_studioViewModel.StudioUser.Info.Id,
                        projectFileInfo.Id.ProjectId.Value, projectFileInfo.Info.Item.Path);

                    var targetDoc = _userVisibleDocuments.FirstOrDefault(a => a.LocalFileName == destinationPath);
                    if (targetDoc != null)
                    {
                        _studioViewModel.Descriptor.Documents.Close(targetDoc, false, false, false);
                    }

                    await _studioViewModel.Descriptor.CreatePendingChange(projectFileInfo.Id, sourcePath, projectViewModel);
                    SwitchToProjects = true;
                }
                else if (Dms.IsADMS(destinationPath))
                {
                    var targetDoc = _userVisibleDocuments.FirstOrDefault(a => a.FileName == destinationPath);
                    if (targetDoc != null)
                    {
                        _studioViewModel.Descriptor.Documents.Close(targetDoc, false, false, false);
                    }
                    // Check-out runs through the main-thread invoker; its out argument reassigns
                    // the captured destinationPath, so Copy writes to the checked-out local path.
                    // A failed check-out throws inside the delegate.
                    _studioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                    {
                        if (!Dms.CheckOut(originalDestinationPath, out destinationPath))
                        {
                            throw new InvalidOperationException($"Failed to check out \"{originalDestinationPath}\"...");
                        }
                    });
                    Copy(sourcePath, destinationPath);
                }
                else
                {
                    // Any open document on the target file is closed before that file is replaced.
                    var targetDoc = _userVisibleDocuments.FirstOrDefault(a => a.LocalFileName == destinationPath);
                    if (targetDoc != null)
                    {
                        _studioViewModel.Descriptor.Documents.Close(targetDoc, false, false, false);
                    }
                    Copy(sourcePath, destinationPath);
                }

                // Project documents and CloseOnFinish skip reopening; DMS documents reopen by
                // their original DMS path, plain files by the path just written.
                if (originalDestinationPath != "Studio Projects" && originalDestinationPath != "Mirilix Studio Projects"
                    && !_config.CloseOnFinish)
                {
                    if (Dms.IsADMS(originalDestinationPath))
                    {
                        _studioViewModel.Descriptor.MainThreadInvoker.Invoke(() =>
                            Dms.Open(originalDestinationPath, false, false, out _, null, false, true, true));
                    }
                    else
                    {
                        _userVisibleDocuments.Open(destinationPath, false, out _, null, CancellationToken.None, true, false);
                    }
                }
            }
        }

        private IDMSManager Dms => _studioViewModel.Descriptor.DMSManager;

        /// <summary>
        /// Creates a missing target folder, clears ReadOnly on an existing target, deletes it,
        /// copies, then sets ReadOnly again. A failed delete is rethrown with the destination path
        /// in the message.
        /// </summary>
        private static void Copy(string sourcePath, string destinationPath)
        {
            if (!Directory.Exists(Path.GetDirectoryName(destinationPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
            }

            bool fileWasReadOnly = false;
            if (File.Exists(destinationPath))
            {
                var fileAttributes = File.GetAttributes(destinationPath);
                if (fileAttributes.HasFlag(FileAttributes.ReadOnly))
                {
                    fileWasReadOnly = true;
                    File.SetAttributes(destinationPath, fileAttributes & ~FileAttributes.ReadOnly);
                }

                if (File.Exists(destinationPath))
                {
                    try
                    {
                        File.Delete(destinationPath);
                    }
                    catch (Exception e)
                    {
                        var wrappedMessage = $"Failed to prepare \"{destinationPath}\" for finalization.";
                        string originalExceptionMessage = e.Message;
                        throw new InvalidOperationException($"{wrappedMessage} {originalExceptionMessage}", e);
                    }
                }
            }

            File.Copy(sourcePath, destinationPath, true);

            // This branch restores ReadOnly, so the copied file keeps the destination's original
            // attribute.
            if (fileWasReadOnly)
            {
                var fileAttributes = File.GetAttributes(destinationPath);
                File.SetAttributes(destinationPath, fileAttributes | FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// For project documents it requires a live project link, a lock held under the attendee's
        /// own email and a matching active project (joining it when needed), records the project
        /// info and returns. For other documents it checks out DMS paths, then tests writing only
        /// when the target folder exists; a missing folder passes because Copy creates it later.
        /// </summary>
        private async Task VerifyDocumentDestinationIsWriteable(StudioSessionDocument sessionDocument)
        {
            var path = GetPathFor(sessionDocument);

                if (path == "Studio Projects" || path == "Mirilix Studio Projects")
                {
                    HasProjectFiles = true;
                    var docProjectInfo = await sessionDocument.RetrieveProjectFileInfo();

                    if (docProjectInfo == null)
                    {
                        throw new InvalidOperationException(
                            $"The session document \"{sessionDocument.Id.name}\" has been disconnected from its source Studio Project document. " +
                            $"As a result, \"{sessionDocument.Id.name}\" cannot be sent back to the project it came from. " +
                            "Please finalize by saving to a specified directory.");
                    }

                    // A null Self attendee also fails here, since no lock owner can be compared.
                    if (_session.Attendees.Self == null || docProjectInfo.Info.Item.LockOwnerEmail != ((StudioSessionAttendee)_session.Attendees.Self).Email)
                    {
                        throw new InvalidOperationException($"Failed to acquire lock for \"{docProjectInfo.Id}\"...");
                    }

                    // Each project document overwrites ProjectId, so the last one verified wins.
                    ProjectId = docProjectInfo.Id.ProjectId.Value;

                    if (!_studioViewModel.ActiveProjects.ContainsKey(ProjectId))
                    {
                        await _studioViewModel.JoinStudioProject(docProjectInfo.Id.ProjectId, _studioViewModel.StudioUser);
                    }

                    var project = _studioViewModel.ActiveProjects[ProjectId];
                    if (project.Project == null)
                    {
                        throw new InvalidOperationException($"Please join project \"{ProjectId}\" and try again...");
                    }

                    if (!project.Project.Info.Id.Equals(docProjectInfo.Id.ProjectId))
                    {
                        throw new InvalidOperationException("Please leave your current project and try again.");
                    }

                    // Keyed by temp path so delivery can find this info from the map entry built
                    // later in SaveDocument.
                    ProjectFileInfo.Add(GetTempPathFor(sessionDocument), docProjectInfo);
                    return;
                }

                if (Dms.IsADMS(path))
                {
                    path = Dms.CheckOutToSession(path).LocalFileName;
                }

                var directory = Path.GetDirectoryName(path);
                // An unwritable folder shows a dialog, writes a progress message, then aborts
                // through CancelAndClose.
                if (new DirectoryInfo(directory).Exists && !CanCreateFileInDirectory(directory))
                {
                    dialogService.PresentMessage(string.Format(CoreLoc.Translated.StrFailedToVerify, System.IO.Path.GetDirectoryName(GetPathFor(sessionDocument))), DialogMessageEnum.Err);
                    _progressViewModel.Message(String.Format(CoreLoc.Translated.StrFailedToVerify, sessionDocument.Id.name));
                    CancelAndClose();
                }
        }

        /// <summary>
        /// Records the temp-to-destination pair, then saves the document into the temp model with
        /// the configured user IDs. Open and save failures become a progress message and an abort;
        /// any other exception propagates unchanged. A PDF/A unlock only adds a warning and the run
        /// continues.
        /// </summary>
        private async Task SaveDocument(StudioSessionDocument sessionDocument)
        {
            var path = GetPathFor(sessionDocument);

            var tempPath = GetTempPathFor(sessionDocument);
            _tempPathToPathMap.Add(tempPath, path);
            try
            {
                var result = await sessionDocument.SaveAs(tempPath, _tempDocuments, _config.UserIDs, _config.AllUserIDs);
                if (result.PDFAWasUnlocked)
                {
                    _progressViewModel.Message(string.Format(CoreLoc.Translated.StrWarnXIsPDFAAndWasUnlocked, sessionDocument.Id.name));
                }
            }
            catch (SessionDocumentExtensions.FailedToOpenRemoteDocumentException)
            {
                _progressViewModel.Message(String.Format(CoreLoc.Translated.StrFailedToOpenXFinalization, sessionDocument.Id.name));
                CancelAndClose();
            }
            catch (SessionDocumentExtensions.FailedToSaveDocumentException)
            {
                _progressViewModel.Message(string.Format(CoreLoc.Translated.StrFailedToSaveXFinalization, sessionDocument.Id.name));
                CancelAndClose();
            }

            _progressViewModel.Progress += ProgressIncrement;
            _progressViewModel.Message(string.Format(CoreLoc.Translated.StrXCopiedToY, sessionDocument.Info.id.name, path));
        }

        /// <summary>
        /// Returns null for any other option; SaveDocuments only runs for the two handled options.
        /// </summary>
        private string GetPathFor(StudioSessionDocument document)
        {
            switch (_config.SaveOption)
            {
                case SaveOption.SaveAndOverwrite:
                    return document.Info.data.Source;
                case SaveOption.SaveToSpecifiedFolder:
                    return CombineWithinFolder(_config.SpecifiedFolder, document.Id.name);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rejects names that resolve outside the folder. Example: folder C:\Out and name ..\x.pdf
        /// resolve to C:\x.pdf, which doesn't start with C:\Out\, so it throws. The added separator
        /// stops C:\Out2\a from matching C:\Out, and an empty folder is checked against the current
        /// directory.
        /// </summary>
        private static string CombineWithinFolder(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"\"{name}\" cannot be saved to \"{folder}\".");
            }
            return path;
        }

        /// <summary>
        /// Fetches a temporary path to which the finalizer can save documents for a session.
        /// </summary>
        /// <param name="document">The document whose temporary path should be fetched.</param>
        /// <returns>A temporary save location for the provided document.</returns>
        private string GetTempPathFor(StudioSessionDocument document)
        {
            // The first call for a document picks a new GUID name; later calls return the same
            // path.
            if (tempPaths.ContainsKey(document))
            {
                return tempPaths[document];
            }

            var guid = Guid.NewGuid();
            var path = Path.Combine(TempFolderPath, guid.ToString());
            tempPaths[document] = path;
            return path;
        }

        private void DeleteTempDirectory()
        {
            if (Directory.Exists(TempFolderPath))
            {
                Directory.Delete(TempFolderPath, true);
            }
        }

        /// <summary>
        /// Tests writing by creating and deleting a GUID-named .tmp file; any exception, including
        /// a failed delete, gives false.
        /// </summary>
        private bool CanCreateFileInDirectory(string path)
        {
            var name = Path.Combine(path, Guid.NewGuid() + ".tmp");
            try
            {
                using (File.Create(name))
                {
                    // can write
                }

                File.Delete(name);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
