/*
 * Turns a collaboration session into finished local files in four stages, each given an equal
 * share of the task's progress. Task runs them in order: query the web service for each session
 * document's markups, markup resources, 3D views and sequences; download any of those items not
 * already verified on disk; rebuild each document with them and save it to the temporary
 * finalization folder; then copy the results to where config.SaveOption says they go.
 * DocumentResourceContainer links each child item to its parent, so the build stage can look items
 * up by document. All stages share one progress value passed by ref and the token stored in
 * CancelToken. Any failure surfaces as an InvalidOperationException with a user-facing message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DradeZa;
using DradeZa.DocComponents;
using DradeZa.DocumentManagementSystems;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// Progress sent through RaiseTaskProgressUpdatedEvent is cumulative: each stage adds its
    /// weight to overallCurrent, so a run that finishes ends at the sum of the four stage weights
    /// (4 × 0.25 = 1). Operation progress is a separate 0 to 1 value that each helper resets for
    /// its own sub-work.
    /// </summary>
    public class FinalizeSessionModel : AbstractLoggableTask
    {
        /// <summary>
        /// The session being finalized. It supplies the session ID, the document list, the active
        /// attendee and the server version that several queries depend on.
        /// </summary>
        private readonly ISession session;
        private readonly IStudioClient studioClient;
        private readonly IStudioWebService studioWebService;
        /// <summary>
        /// Holds the save option, the temporary and specified folders, the close-on-finish flag and
        /// the user IDs passed when documents are saved.
        /// </summary>
        private readonly FinalizeSessionConfig config;
        /// <summary>
        /// The document collection handed to StudioRemoteFactory while models are built. Task
        /// closes everything in it in its finally block, before any file is moved.
        /// </summary>
        private readonly Documents workingDocuments;
        /// <summary>
        /// Set at the start of Task and read by every helper and by the download callback. A caller
        /// that runs MoveDocumentsToFinalDestination on its own sees the default token, which is
        /// never cancelled.
        /// </summary>
        private CancellationToken cancellationToken;
        public FinalizeSessionModel(ISession pSession, IStudioClient pStudioClient,
            IStudioWebService pStudioWebService, FinalizeSessionConfig pConfig)
        {
            session = pSession;
            studioClient = pStudioClient;
            studioWebService = pStudioWebService;
            config = pConfig;
            workingDocuments = new Documents();
            // Password prompts raised by documents in the working collection are routed to the
            // shared Core handler.
            workingDocuments.OnPromptPassword += Core.DocumentsOnPromptPassword;
        }

        /// <summary>
        /// Resource string returned as the title for cancelling this finalization.
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelFinalization; }
        }

        /// <summary>
        /// Resource string returned as the question that confirms cancelling the finalization.
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelFinalizingTheSession; }
        }

        /// <summary>
        /// The setter is private, so only Task can replace the token that the helpers check.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return cancellationToken; }
            private set { cancellationToken = value; }
        }

        /// <summary>
        /// The token is stored first so that every helper, including the download progress
        /// callback, checks the same token.
        /// </summary>
        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            var overallCurrent = 0d;
            const double totalSteps = 4;
            // Each of the four stages (gather, download, prepare, move) gets 1/4 = 0.25 of the
            // overall progress and must add exactly that amount to overallCurrent, including when
            // it has nothing to process.
            const double totalWeight = 1 / totalSteps;
            // The finally block closes the working documents whether the stages finish, throw or
            // are cancelled. An exception still propagates after the finally block, so the move
            // step below runs only when all three earlier stages complete.
            try
            {
                // Prepare the progress bar
                RaiseTaskMessageUpdatedEvent(Resources.StrFinalizingYourSession);

                // Gather information
                CancelToken.ThrowIfCancellationRequested();
                DocumentResourceContainer resourceContainer = GatherSessionInformation(totalWeight, ref overallCurrent);

                // Process downloads
                CancelToken.ThrowIfCancellationRequested();
                DownloadResources(resourceContainer, totalWeight, ref overallCurrent);

                // Prepare documents
                CancelToken.ThrowIfCancellationRequested();
                PrepareDocuments(resourceContainer, totalWeight, ref overallCurrent);

                // Finish up
                CancelToken.ThrowIfCancellationRequested();
            }
            finally
            {
                workingDocuments.CloseAll(false, false);
            }

            // Finalize the documents by moving them to their savepoint
            MoveDocumentsToFinalDestination(totalWeight, ref overallCurrent);
            // The move helpers never check the token themselves, so a cancel requested during the
            // move is only raised here, after every file has already been copied.
            CancelToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Public entry for the last stage. It reads the temporary folder that PrepareDocuments
        /// filled, so it expects that stage to have run. A SaveOption other than the two handled
        /// values does nothing and adds no progress.
        /// </summary>
        public void MoveDocumentsToFinalDestination(double weight, ref double overallCurrent)
        {
            // Overwrite mode splits the session documents into three groups, each with its own
            // check and copy routine: documents under ADMS control, Studio project documents, and
            // all others, which are written straight back to their source path.
            if (config.SaveOption == SaveOption.SaveAndOverwrite)
            {
                // Determine which documents can be moved into ProjectSpace after they are finalized and which documents can only Save As Copy
                const double searchWeight = 1 * 6;
                // Six sub-steps (three checks, then three overwrites) each get weight/6. With
                // weight 0.25 each adds about 0.0417, so the whole branch advances by exactly
                // weight.
                double preparationWeight = weight / searchWeight;

                // Get all the session documents in this session
                HashSet<ISessionDocument> allSessionDocuments = new HashSet<ISessionDocument>(new SessionDocumentEqualityComparer());
                // The set compares documents only by DocumentID, so session entries sharing an ID
                // collapse into one. The ExceptWith calls below remove each group once it is taken
                // out, leaving only documents that are neither ADMS nor Studio-sourced.
                allSessionDocuments.UnionWith(session.SessionDocuments);

                // Find the Studio Projects for this session document
                // If the document came form an ADMS source, such as an ADMS project, than we can move the document back
                List<ISessionDocument> admsDocuments =
                    allSessionDocuments.Where(p => ADMS.IsADMS(p.SourcePath))
                        .ToList();
                allSessionDocuments.ExceptWith(admsDocuments);

                // Find all session documents that came from Studio
                var studioKeys = new HashSet<string> {"Mirilix Studio Projects", "Studio Projects"}; // support 2013 and 2015 path styles
                // A document counts as Studio-sourced only when its whole SourcePath equals one of
                // the two keys. HashSet<string> uses ordinal comparison by default, so the match
                // is exact and case-sensitive.
                List<ISessionDocument> studioDocuments = allSessionDocuments.Where(p => studioKeys.Contains(p.SourcePath)).ToList();
                allSessionDocuments.ExceptWith(studioDocuments);

                // Directory.EnumerateFiles is lazy, so the folder is listed again each time an
                // overwrite helper calls First on this sequence.
                var tempFiles = Directory.EnumerateFiles(config.TempFinalizationFolder);
                // All three groups are checked before any file is copied. Every check throws on
                // failure, so one bad target stops the move before any destination is replaced.
                PrepareForOverwrite(admsDocuments, preparationWeight, ref overallCurrent);
                // The returned map links each Studio document's DocumentID to its project file.
                // The Studio overwrite below needs an entry for every document it handles.
                var userDecisions = PrepareProjectDocuments(studioDocuments, preparationWeight, ref overallCurrent);
                PrepareForSaveAsCopy(allSessionDocuments, preparationWeight, ref overallCurrent);

                // Overloads are chosen by arguments: this call is the ADMS check-out variant, the
                // next takes the user decisions, and OverWriteDocuments copies onto the plain
                // source paths.
                OverwriteDocuments(admsDocuments, tempFiles, preparationWeight, ref overallCurrent);
                OverwriteDocuments(studioDocuments, tempFiles, userDecisions, preparationWeight, ref overallCurrent);
                OverWriteDocuments(allSessionDocuments, tempFiles, preparationWeight, ref overallCurrent);
            }
            else if (config.SaveOption == SaveOption.SaveToSpecifiedFolder)
            {
                // Each temp file path maps to the path with the same FileName in the specified
                // folder. CombineWithinFolder checks both. Two session documents with the same
                // FileName would produce a duplicate key, and ToDictionary then throws
                // ArgumentException.
                var sourceLocalMap = session.SessionDocuments.ToDictionary(
                    p => CombineWithinFolder(config.TempFinalizationFolder, p.FileName),
                    p => CombineWithinFolder(config.SpecifiedFolder, p.FileName));

                const double preparationWeight = 1 * 2;
                // Two sub-steps, the check and the copy, each get weight/2. For example 0.25
                // becomes 0.125 each.
                double individualWeight = weight / preparationWeight;

                // Destinations are checked with failIfExists set, so any file already present in
                // the specified folder stops finalization before the first copy.
                PrepareSaveAsCopyToSpecifiedFolder(sourceLocalMap.Values, individualWeight, ref overallCurrent);
                SaveAndOverwriteMapped(sourceLocalMap, individualWeight, ref overallCurrent);
            }
        }

        /// <summary>
        /// Copies each key path (a temp file) to its mapped destination, replacing any existing
        /// file. Unless CloseOnFinish is set, it queues each copy to be opened. An empty map still
        /// advances progress by the full weight.
        /// </summary>
        private void SaveAndOverwriteMapped(IDictionary<string, string> map, double weight, ref double overallCurrent)
        {
            var sources = map.Keys.ToList();
            var count = sources.Count();
            if (count > 0)
            {
                double totalOperationsToPrepare = count;
                double individualWeight = weight/totalOperationsToPrepare;

                foreach (var source in sources)
                {
                    var destination = map[source];
                    // File.Copy without the overwrite flag throws IOException when the destination
                    // exists, so any existing file is deleted first.
                    if (File.Exists(destination))
                        File.Delete(destination);
                    File.Copy(source, destination);

                    RaiseTaskMessageUpdatedEvent(Resources.StrOpeningX, destination);
                    // The open is queued with BeginInvoke and not awaited. Failures inside it are
                    // reported through PDFUtil.Report.Err instead of reaching this task, so they
                    // cannot stop the remaining copies.
                    if (!config.CloseOnFinish)
                        Revu.Application.BeginInvoke(new Action(() =>
                        {
                            PDF.Documents.DocumentOpenResultEnu result;
                            try
                            {
                                Core.Documents.Open(destination, out result);
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e);
                            }
                        }));
                    // Pumps pending window messages on the calling thread, giving a queued open
                    // and the progress UI a chance to run between files.
                    Application.DoEvents();
                    RaiseOperationMessageUpdatedEvent(Resources.StrXCopiedToY,
                        Path.GetFileName(source), destination);

                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Checks out every ADMS document to the session and confirms its local file could be
        /// overwritten later. Any failed check throws and stops the move.
        /// </summary>
        private void PrepareForOverwrite(IEnumerable<ISessionDocument> documents, double weight, ref double overallCurrent)
        {
            var count = documents.Count();
            if (count > 0)
            {
                double totalOperationsToPrepare = count;
                double individualWeight = weight/totalOperationsToPrepare;

                foreach (var target in documents)
                {
                    RaiseOperationMessageUpdatedEvent(Resources.StrCheckingOutX, target.SourcePath);
                    ADMSDocument dmsDocument = null;
                    // dmsDocument is assigned inside the delegate and read on the next lines, so
                    // this relies on Invoke running the delegate before it returns.
                    Revu.Application.Invoke(new Action(() =>
                    {
                        dmsDocument = ADMS.CheckOutToSession(target.SourcePath);
                    }));

                    Application.DoEvents();
                    // Checks the checked-out local copy: attributes if it exists, otherwise that
                    // its directory exists or can be created and accepts writes.
                    ValidateFileForOverwrite(dmsDocument.LocalFileName);

                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// For each Studio document, confirms through the web service and the client that the
        /// project file is still linked, locked by the active attendee, in the active project, free
        /// of pending changes, and that its working copy can be written. It returns the project
        /// file for each DocumentID and throws at the first document that fails a check.
        /// </summary>
        private IDictionary<int, IProjectFile> PrepareProjectDocuments(IEnumerable<ISessionDocument> documents, double weight, ref double overallCurrent)
        {
            var userDecisions = new Dictionary<int, IProjectFile>();

            int count = documents.Count();
            if (count > 0)
            {
                double totalOperationsToPrepare = count;
                double individualWeight = weight/totalOperationsToPrepare;
                foreach (var target in documents)
                {
                    MirilixCollaborationResponse projectDocumentResponse = studioWebService.GetSessionDocumentInfo(session.SessionID,
                        target.DocumentID);
                    // Only the first entry of each response is used. Both lookups here index [0]
                    // and assume the service returns at least one entry.
                    var projectDocumentID = projectDocumentResponse.SessionDocuments[0].ProjectItemID;
                    string projectDocumentProjectID = projectDocumentResponse.SessionDocuments[0].PublicProjectID;
                    // An empty public project ID or an item ID of -1 is treated as the document
                    // having lost its link to the Studio project.
                    if (string.IsNullOrEmpty(projectDocumentProjectID) || projectDocumentID == -1)
                    {
                        var message = string.Format(Resources.ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument,
                            target.Name);
                        throw new InvalidOperationException(message);
                    }

                    // Ensure that the lock is held by the active attendee
                    MirilixCollaborationResponse projectResponse = studioWebService.GetProjectItemInfo(projectDocumentProjectID,
                        projectDocumentID);
                    string projectDocumentPath = projectResponse.ProjectFiles[0].Path;
                    // Used only to build the message if the lock check fails.
                    var projectDocumentPathString = new StudioPathString(PreferenceKeg.StudioURL, session.GetProjectID(),
                        projectDocumentPath);
                    // The email addresses are lower-cased on both sides, so the comparison ignores
                    // case. A lock held by anyone other than the active attendee aborts the move.
                    var lockOwner = projectResponse.ProjectFiles[0].LockOwnerEmail.ToLower();
                    var attendee = session.ActiveAttendee.Email.ToLower();
                    if (lockOwner != attendee)
                        throw new InvalidOperationException(string.Format(Resources.ErrFailedToAcquireLockForX,
                            projectDocumentPathString));

                    // Make sure the user is actually in the project
                    // Ensure it is the right project
                    if (!studioClient.InProject)
                    {
                        var message = string.Format(Resources.ErrPleaseJoinProjectXAndTryAgain, projectDocumentProjectID);
                        throw new InvalidOperationException(message);
                    }
                    // InProject alone is not enough. The client must be active in this document's
                    // own project, which can differ from document to document.
                    if (!studioClient.ActivelyInProject(projectDocumentProjectID))
                    {
                        throw new InvalidOperationException(Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                    }

                    // Get and/or update the project file information
                    IProjectContext projectContext = studioClient.ActiveProject;
                    IProjectFile projectFile = projectContext.LoadProjectFileByID(projectDocumentID);
                    // A project file with a pending change in the active project is refused rather
                    // than overwritten.
                    if (projectContext.HasPendingChange(projectFile))
                    {
                        var message = string.Format(Resources.ErrTheProjectFileXHasAPendingChange, projectFile.Name);
                        throw new InvalidOperationException(message);
                    }

                    // Make sure the working copy can be overwritten
                    string projectContextLocalPath = projectContext.GetWorkingCopyPathFor(projectFile);
                    Application.DoEvents();
                    ValidateFileForOverwrite(projectContextLocalPath);
                    // Add would throw on a repeated DocumentID. The caller's set already removed
                    // duplicate IDs.
                    userDecisions.Add(target.DocumentID, projectFile);

                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }

            return userDecisions;
        }

        /// <summary>
        /// Checks the original source path of each remaining document, because OverWriteDocuments
        /// writes over those paths directly. With an empty input the loop does not run and no
        /// progress is added.
        /// </summary>
        private void PrepareForSaveAsCopy(IEnumerable<ISessionDocument> documents, double weight, ref double overallCurrent)
        {
            var sourcePaths = documents.Select(SourcePath).ToList();
            double totalOperationsToPrepare = sourcePaths.Count();
            double individualWeight = weight/totalOperationsToPrepare;
            foreach (var sourcePath in sourcePaths)
            {
                ValidateFileForOverwrite(sourcePath);

                overallCurrent += individualWeight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Runs ValidateFileForOverwrite with failIfExists set on each destination, so an existing
        /// file throws and a missing folder is created and test-written. Empty input advances the
        /// full weight.
        /// </summary>
        private void PrepareSaveAsCopyToSpecifiedFolder(IEnumerable<string> localFiles, double weight, ref double overallCurrent)
        {
            var allFiles = localFiles.ToList();
            var count = allFiles.Count();
            if (count > 0)
            {
                double totalOperationsToPrepare = count;
                double individualWeight = weight/totalOperationsToPrepare;

                foreach (var local in allFiles)
                {
                    ValidateFileForOverwrite(local, true);

                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Three cases. An existing file must not be a device, a directory or read-only, and its
        /// folder must accept writes; with failIfExists set, any existing file is refused outright.
        /// A missing file in an existing folder only needs the folder write test. A missing folder
        /// is created first and then tested.
        /// </summary>
        private void ValidateFileForOverwrite(string path, bool failIfExists = false)
        {
            string directory = Path.GetDirectoryName(path);
            if (File.Exists(path))
            {
                if (failIfExists)
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrCannotFinalizeBecauseTheFileXAlreadyExists, path));

                var fileInfo = new FileInfo(path);
                // These flags are checked in order, so a read-only directory reports the directory
                // error rather than the read-only one.
                if (fileInfo.Attributes.HasFlag(FileAttributes.Device))
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrFailedToVerifyFileXBecauseItPointsToADevice, path));
                if (fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrFailedToVerifyFileXBecauseItPoitnsToADirectory, path));
                if (fileInfo.Attributes.HasFlag(FileAttributes.ReadOnly))
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrFailedToVerifyFileXBecauseItIsReadOnly, path));

                // An existing writable file is not enough. Its folder must also accept a new file,
                // because the copy routines delete the destination and create it again.
                ValidateDirectoryForWriting(directory);
                return;
            }

            if (Directory.Exists(directory))
            {
                ValidateDirectoryForWriting(directory);
                return;
            }

            // Any failure to create the directory, whatever its exception type, becomes the same
            // InvalidOperationException naming the directory.
            try
            {
                Directory.CreateDirectory(directory);
            }
            catch
            {
                throw new InvalidOperationException(string.Format(
                    Resources.ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting, directory));
            }
            ValidateDirectoryForWriting(directory);
        }

        /// <summary>
        /// Proves a folder is writable by creating and then deleting a test file in it. Any
        /// exception during creation or cleanup becomes one InvalidOperationException naming the
        /// folder.
        /// </summary>
        private void ValidateDirectoryForWriting(string directory)
        {
            try
            {
                // A new GUID as the file name avoids colliding with files already in the folder.
                string testFile = Path.Combine(directory, Guid.NewGuid().ToString());
                try
                {
                    using (var stream = new FileStream(testFile, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        stream.Close();
                    }
                }
                finally
                {
                    // The finally block removes the test file even when writing to it failed after
                    // it was created.
                    if (File.Exists(testFile))
                        File.Delete(testFile);
                }
            }
            catch
            {
                throw new InvalidOperationException(string.Format(
                    Resources.ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting, directory));
            }
        }

        /// <summary>
        /// ADMS variant. For each document it checks the source out again, replaces the cached copy
        /// with the finished temp file, and queues the document to open from its ADMS path.
        /// Failures throw, except those inside the queued open.
        /// </summary>
        private void OverwriteDocuments(IEnumerable<ISessionDocument> documents, IEnumerable<string> sources,
            double weight, ref double overallCurrent)
        {
            var count = documents.Count();
            if (count > 0)
            {
                double totalOperationsToFinalize = count;
                double individualWeight = weight/totalOperationsToFinalize;
                // The temp file is found by comparing file names with target.Name, both
                // lower-cased. First throws InvalidOperationException if no temp file has that
                // name.
                foreach (var target in documents)
                {
                    // Get the local destination
                    var source = sources.First(p => Path.GetFileName(p).ToLower() == target.Name.ToLower());

                    // We need to check the file out again because now we have to check it out again for real
                    string targetSourcePath = target.SourcePath;
                    string dmsDocumentCachePath = null;
                    var checkoutSuccess = false;
                    // checkoutSuccess and dmsDocumentCachePath are filled inside the delegate and
                    // used right after, so this relies on Invoke having finished.
                    Revu.Application.Invoke(new Action(() =>
                    {
                        checkoutSuccess = ADMS.CheckOut(targetSourcePath, out dmsDocumentCachePath);
                    }));

                    // The cached copy left by the checkout is deleted so the finished file can be
                    // copied to the same path with File.Copy, which refuses existing files.
                    if (checkoutSuccess)
                    {
                        // Remove the cache copy
                        if (File.Exists(dmsDocumentCachePath))
                        {
                            try
                            {
                                File.Delete(dmsDocumentCachePath);
                            }
                            catch (Exception e)
                            {
                                var message = string.Format(Resources.ErrFailedToPrepareXForFinalization,
                                    targetSourcePath);
                                var inner = e.Message;
                                var final = string.Format("{0} {1}", message, inner);
                                // The message combines the resource text with the underlying
                                // exception's message, and the original exception is kept as the
                                // inner exception.
                                throw new InvalidOperationException(final, e);
                            }
                        }

                        // Copy the completed document in
                        File.Copy(source, dmsDocumentCachePath);

                        // Open the file
                        RaiseTaskMessageUpdatedEvent(Resources.StrOpeningX, targetSourcePath);
                        // Queued with BeginInvoke and not awaited. Unlike the other open paths,
                        // this one opens even when CloseOnFinish is set and catches nothing inside
                        // the delegate.
                        Revu.Application.BeginInvoke(new Action(() =>
                        {
                            PDF.Documents.DocumentOpenResultEnu result;
                            ADMS.Open(targetSourcePath, false, false, out result);
                        }));

                        Application.DoEvents();
                        RaiseOperationMessageUpdatedEvent(Resources.StrXCheckedOutToY, target.FileName, targetSourcePath);
                    }
                    else
                    {
                        // A check-out that reports failure stops the move at this document.
                        // Documents earlier in the loop have already been replaced.
                        throw new InvalidOperationException(string.Format(Resources.ErrFailedToCheckOutX,
                            targetSourcePath));
                    }

                    // Update the progress
                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Studio variant. It writes each finished file over the project working copy, reopens it
        /// with a fresh DMS document for the project file, and queues the project file for session
        /// finalization.
        /// </summary>
        private void OverwriteDocuments(IEnumerable<ISessionDocument> documents, IEnumerable<string> sources,
            IDictionary<int, IProjectFile> userDecisions,
            double weight, ref double overallCurrent)
        {
            var count = documents.Count();
            if (count > 0)
            {
                double totalOperationsToFinalize = count;
                double individualWeight = weight/totalOperationsToFinalize;
                foreach (var target in documents)
                {
                    PDF.Documents.DocumentOpenResultEnu result;

                    // Get the local destination
                    var source = sources.First(p => Path.GetFileName(p).ToLower() == target.Name.ToLower());

                    // Throws KeyNotFoundException if PrepareProjectDocuments did not record this
                    // document. Both calls receive the same studioDocuments list, so every entry
                    // is present.
                    IProjectFile projectFile = userDecisions[target.DocumentID];
                    IProjectContext projectContext = studioClient.ActiveProject;

                    // A project file that is currently open is refused, and the message asks the
                    // user to close it and try again.
                    if (projectContext.IsOpen(projectFile))
                    {
                        string projectFileLocalPath = projectContext.GetURIFor(projectFile);
                        var message =
                            string.Format(Resources.ErrFailedToPrepareXForFinalization,
                                projectFileLocalPath);
                        string fix = Resources.StrPleaseCloseTheFileAndTryAgain;
                        var final = string.Format("{0} {1}", message, fix);
                        throw new InvalidOperationException(final);
                    }

                    // Errors while refreshing the project file info are discarded, and the copy
                    // goes on with the info already loaded.
                    try
                    {
                        projectContext.UpdateProjectFileInfo(projectFile);
                    }
                    catch
                    {
                    }

                    // Get a DMS document for this project file
                    var dmsDocument = DMSStudioProjectDocument
                        .FromProjectFile(projectFile, AStudioProjectDocComponent.DocType.Session);

                    // The working copy is deleted and copied from the temp file, because File.Copy
                    // does not overwrite.
                    string workingCopyPath = projectContext.GetWorkingCopyPathFor(projectFile);
                    if (File.Exists(workingCopyPath))
                        File.Delete(workingCopyPath);
                    File.Copy(source, workingCopyPath);


                    // Ensure the file is open in Revu
                    RaiseTaskMessageUpdatedEvent(Resources.StrOpeningX,
                        projectContext.GetURIFor(projectFile));
                    Document document = null;
                    // The open runs through Invoke and its result is checked inside the delegate,
                    // so the document is fully opened before the loop moves on.
                    Revu.Application.Invoke(new Action(() =>
                    {
                        document = Core.Documents.Open(workingCopyPath, false, out result, true, dmsDocument);
                        // Only a successful open attaches the DMS document and queues the file. If
                        // the open fails, the loop still counts progress and continues without
                        // raising an error.
                        if (result == PDF.Documents.DocumentOpenResultEnu.OpenSuccessful &&
                            document != null)
                        {
                            // Update the Document's DMS OBject to mark us as not dirty
                            if (document.DMSDocument != null &&
                                dmsDocument != document.DMSDocument)
                            {
                                // A different DMS instance attached during the open is closed
                                // before being replaced, so only the new DMS document remains
                                // attached.
                                document.DMSDocument.Closed(); // Cleans up the DMS document instance
                            }

                            document.SetDMSDocument(dmsDocument);

                            // Flag to overwrite the file during further processing
                            projectContext.QueueForSessionFinalization(projectFile);
                            string destination = projectContext.GetURIFor(projectFile);
                            RaiseOperationMessageUpdatedEvent(Resources.StrXCheckedOutToY,
                                target.FileName, destination);
                        }
                    }));

                    // Update the progress
                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Copies each remaining document's finished temp file straight over its SourcePath and,
        /// unless CloseOnFinish is set, queues it to be opened. The match with target.Name has the
        /// same First behaviour as the ADMS variant.
        /// </summary>
        private void OverWriteDocuments(IEnumerable<ISessionDocument> documents,
            IEnumerable<string> sources, double weight, ref double overallCurrent)
        {
            var count = documents.Count();
            if (count > 0)
            {
                double totalOperationsToFinalize = count;
                double individualWeight = weight/totalOperationsToFinalize;
                foreach (var target in documents)
                {
                    // Get the local destination
                    var source = sources.First(p => Path.GetFileName(p).ToLower() == target.Name.ToLower());

                    // Copy the completed document in
                    string targetSourcePath = target.SourcePath;
                    // The existing file is deleted first because File.Copy without an overwrite
                    // flag throws when the target exists.
                    if (File.Exists(targetSourcePath))
                        File.Delete(targetSourcePath);
                    File.Copy(source, targetSourcePath);

                    // Open the file
                    if (!config.CloseOnFinish)
                    {
                        RaiseTaskMessageUpdatedEvent(Resources.StrOpeningX, targetSourcePath);
                        Revu.Application.BeginInvoke(new Action(() =>
                        {
                            PDF.Documents.DocumentOpenResultEnu result;
                            try
                            {
                                Core.Documents.Open(targetSourcePath, out result);
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e);
                            }
                        }));
                    }
                    RaiseOperationMessageUpdatedEvent(Resources.StrXCopiedToY, target.FileName, target.SourcePath);

                    // Update the progress
                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Called at the start of gathering. It joins the session's project when needed, so the
        /// later project checks can pass.
        /// </summary>
        private void ConnectToProjectIfNecessary()
        {
            // Ignore 2013 this information would already be stored in the session file
            if (config.SaveOption != SaveOption.SaveAndOverwrite)
                return;

            // If we are connected to earlier than 2015 than bail. There is nothing we can really do about it 
            // This means that, if one of the projects goes away in 2013, we will just crash out when moving back
            if (session.Version == StudioServerVersions.PRE_2015)
                return;

            // Get the `public` project ID
            var projectID = session.GetProjectID();
            // A null or empty project ID skips joining entirely.
            if (!string.IsNullOrEmpty(projectID))
            {
                // If we are not yet in the project, join it
                if (!studioClient.InProject)
                    studioClient.JoinProject(projectID);

                // Ensure it is the right project
                if (studioClient.InProject && !studioClient.ActivelyInProject(projectID))
                {
                    // This check also requires InProject, so if JoinProject left the client
                    // outside any project no error is raised here. PrepareProjectDocuments checks
                    // again for each document.
                    var message = string.Format(Resources.ErrPleaseJoinProjectXAndTryAgain, projectID);
                    throw new InvalidOperationException(message);
                }
            }
        }

        /// <summary>
        /// Phase one fetches every response and keeps it in a dictionary keyed by document ID, or
        /// by markup ID for resources. Phase two turns each response into a model through
        /// StudioRemoteFactory and registers it under its parent in a new container. Dictionary.Add
        /// throws ArgumentException if the service returns a duplicate ID.
        /// </summary>
        private DocumentResourceContainer GatherSessionInformation(double weight, ref double overallCurrent)
        {
            // Take care of the documents first
            RaiseOperationMessageUpdatedEvent(Resources.StrGatheringInformationAboutYourSession);
            ConnectToProjectIfNecessary();

            // Setup our bookkeeping primitives
            MirilixCollaborationResponse documentsResponse = studioWebService.GetSessionDocumentsNew(session.SessionID);
            // Each map is filled in the first loop and read in the second. A document or markup
            // missing from a map simply gets no child items of that kind.
            var markupsResponses = new Dictionary<int, MirilixCollaborationResponse>();
            var resourcesResponses = new Dictionary<int, MirilixCollaborationResponse>();
            var views3D = new Dictionary<int, MirilixCollaborationResponse>();
            var sequencesResponses = new Dictionary<int, MirilixCollaborationResponse>();

            CancelToken.ThrowIfCancellationRequested();

            // Setup our progress parameters to break it down better for the user
            var overallInnerCurrent = 0d;
            double totalInnerDocuments = documentsResponse.FileProperties.Count();
            // Operation progress covers 0 to 1 across all documents. For example, 2 documents give
            // 0.5 each, split over four queries of 0.125.
            var individualInnerDocumentWeight = 1 / totalInnerDocuments;
            // The four shares per document go to the markup query, the markup loop, the 3D view
            // query and the sequence query.
            const double totalOperationsPerDocument = 4; // This, the number of queries occurring inside the foreach loop
            CancelToken.ThrowIfCancellationRequested();

            double totalDocumentOperations = documentsResponse.FileProperties.Count();
            // Task progress per document is the stage weight divided by the document count. For
            // example, 0.25 over 2 documents adds 0.125 after each document.
            var individualDocumentWeight = weight / totalDocumentOperations;

            CancelToken.ThrowIfCancellationRequested();
            foreach (var document in documentsResponse.FileProperties)
            {
                CancelToken.ThrowIfCancellationRequested();

                // Evenly weigh all the remote operations
                double individualDocumentOperationWeight = individualInnerDocumentWeight / totalOperationsPerDocument;
                MirilixCollaborationResponse markupsResponse = studioWebService.GetDocumentMarkupsNew(document.DocumentID);
                markupsResponses.Add(document.DocumentID, markupsResponse);
                overallInnerCurrent += individualDocumentOperationWeight;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                CancelToken.ThrowIfCancellationRequested();
                double totalMarkupOperations = markupsResponse.Markups.Count();
                // Each markup gets an equal slice of one query's share, so a document's markups
                // together add exactly one share when there are any.
                double individualMarkupOperationWeight = individualDocumentOperationWeight/totalMarkupOperations;
                foreach (var markup in markupsResponse.Markups)
                {
                    CancelToken.ThrowIfCancellationRequested();
                    // Resources are requested only for markups reporting a size above zero. Other
                    // markups get no entry in resourcesResponses.
                    if (markup.ResourceSize > 0)
                    {
                        MirilixCollaborationResponse resourceResponse = studioWebService.GetMarkupResourcesNew(markup.MarkupID);
                        resourcesResponses.Add(markup.MarkupID, resourceResponse);
                    }

                    overallInnerCurrent += individualMarkupOperationWeight;
                    RaiseOperationProgressUpdatedEvent(overallInnerCurrent);
                }

                // Only version 2.0 has 3D, skip this query if we are on 1.0
                if (session.Version == StudioServerVersions.POST_2015)
                {
                    // 3D views are queried only when the session version is POST_2015. Otherwise
                    // views3D has no entry for the document.
                    MirilixCollaborationResponse views3DResponse = studioWebService.GetDocument3DViews(session.SessionID,
                        document.DocumentID);
                    views3D.Add(document.DocumentID, views3DResponse);
                }

                // make sure to count this as advancement - even if no views present so progress class does not break
                overallInnerCurrent += individualDocumentOperationWeight;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                CancelToken.ThrowIfCancellationRequested();
                MirilixCollaborationResponse sequencesResponse = studioWebService.GetDocumentSequencesNew(document.DocumentID);
                sequencesResponses.Add(document.DocumentID, sequencesResponse);
                overallInnerCurrent += individualDocumentOperationWeight;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                overallCurrent += individualDocumentWeight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
                CancelToken.ThrowIfCancellationRequested();
            }

            // Create the actual models for each resource
            CancelToken.ThrowIfCancellationRequested();
            // The factory receives the working document collection and the session. Every model it
            // creates is registered with its parent, so later stages can query children per
            // document or per markup.
            var factory = new StudioRemoteFactory(workingDocuments, session);
            var container = new DocumentResourceContainer();
            foreach (FileProperty property in documentsResponse.FileProperties)
            {
                CancelToken.ThrowIfCancellationRequested();
                var remoteDocument = factory.CreateDocument(property);
                container.Register(remoteDocument);

                if (markupsResponses.ContainsKey(property.DocumentID))
                {
                    foreach (Markup markup in markupsResponses[property.DocumentID].Markups)
                    {
                        CancelToken.ThrowIfCancellationRequested();
                        var remoteMarkup = factory.CreateMarkup(property.DocumentID, markup);
                        container.Register(remoteDocument, remoteMarkup);
                        // Resources are nested under their markup, matching how
                        // ApplyMarkupResources later walks markups and then their resources.
                        if (resourcesResponses.ContainsKey(markup.MarkupID))
                        {
                            foreach (MarkupResource resource in resourcesResponses[markup.MarkupID].MarkupResources)
                            {
                                CancelToken.ThrowIfCancellationRequested();
                                var remoteMarkupResource = factory.CreateMarkupResource(
                                    property.DocumentID, markup.MarkupID, resource);
                                container.Register(remoteMarkup, remoteMarkupResource);
                            }
                        }
                    }
                }

                if (sequencesResponses.ContainsKey(property.DocumentID))
                {
                    foreach (Sequence sequence in sequencesResponses[property.DocumentID].Sequences)
                    {
                        CancelToken.ThrowIfCancellationRequested();
                        var remoteSequence = factory.CreateSequence(sequence);
                        container.Register(remoteDocument, remoteSequence);
                    }
                }

                if (views3D.ContainsKey(property.DocumentID))
                {
                    foreach (Annotation3DView view in views3D[property.DocumentID].Annotation3DViews)
                    {
                        CancelToken.ThrowIfCancellationRequested();
                        var remoteView = factory.CreateView(view);
                        container.Register(remoteDocument, remoteView);
                    }
                }
            }

            return container;
        }

        /// <summary>
        /// Splits the stage weight evenly over four download passes: documents, markups, markup
        /// resources and views. For example, 0.25 gives 0.0625 each. The note text is cleared after
        /// each pass, so a byte count from one pass does not linger into the next.
        /// </summary>
        private void DownloadResources(DocumentResourceContainer resourceContainer, double weight, ref double overallCurrent)
        {
            CancelToken.ThrowIfCancellationRequested();
            const double totalOperations = 4;
            var individualWeight = weight/totalOperations;

            var downloadService = new StudioRemoteDownloadService(session, studioWebService);
            DownloadDocuments(downloadService, resourceContainer, individualWeight, ref overallCurrent);
            RaiseNoteMessageUpdatedEvent(string.Empty);

            CancelToken.ThrowIfCancellationRequested();
            DownloadMarkups(downloadService, resourceContainer, individualWeight, ref overallCurrent);
            RaiseNoteMessageUpdatedEvent(string.Empty);

            CancelToken.ThrowIfCancellationRequested();
            DownloadMarkupResources(downloadService, resourceContainer, individualWeight, ref overallCurrent);
            RaiseNoteMessageUpdatedEvent(string.Empty);

            CancelToken.ThrowIfCancellationRequested();
            DownloadViews(downloadService, resourceContainer, individualWeight, ref overallCurrent);
            RaiseNoteMessageUpdatedEvent(string.Empty);

            CancelToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Downloads each document not already verified, showing byte progress through
        /// OnDownloadProgressUpdated. Every document, downloaded or skipped, adds an equal share of
        /// weight. With no documents the full weight is added at once.
        /// </summary>
        private void DownloadDocuments(IStudioRemoteDownloadService downloadService,
            DocumentResourceContainer resourceContainer, double weight, ref double overallCurrent)
        {
            var totalRemoteDocuments = resourceContainer.GetDocuments().Count();
            if (totalRemoteDocuments > 0)
            {
                var totalOperationForDocuments = (double)totalRemoteDocuments;
                var individualWeight = weight / totalOperationForDocuments;
                RaiseTaskMessageUpdatedEvent(Resources.StrDownloadingDocuments);

                CancelToken.ThrowIfCancellationRequested();
                foreach (var remoteDocument in resourceContainer.GetDocuments())
                {
                    CancelToken.ThrowIfCancellationRequested();
                    RaiseOperationMessageUpdatedEvent(Resources.StrDownloadingDot3X, remoteDocument.FileName);
                    // Operation progress is reset for each document because the callback reports
                    // byte progress per file.
                    RaiseOperationProgressUpdatedEvent(0);
                    // Items that already pass Verify are not downloaded again, which lets a
                    // repeated finalization reuse earlier downloads.
                    if (!downloadService.Verify(remoteDocument))
                    {
                        string local = downloadService.GetDownloadPathFor(remoteDocument);
                        var operation = downloadService.Download(remoteDocument);
                        operation.Download(local, OnDownloadProgressUpdated);

                        // A download is accepted only if Verify passes afterwards. Otherwise the
                        // stage throws, naming the file and its document ID.
                        if (!downloadService.Verify(remoteDocument))
                            throw new InvalidOperationException(string.Format(
                                Resources.ErrFailedToVerifyThatXYDownloadedCorrectly,
                                remoteDocument.FileName, remoteDocument.DocumentID));
                    }

                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Same verify, download and re-verify pattern for markups. No byte callback is passed, so
        /// operation progress instead steps by one markup at a time.
        /// </summary>
        private void DownloadMarkups(IStudioRemoteDownloadService downloadService,
            DocumentResourceContainer resourceContainer, double weight, ref double overallCurrent)
        {
            var totalRemoteMarkups = resourceContainer.GetMarkups().Count();
            if (totalRemoteMarkups > 0)
            {
                var totalOperationsForMarkups = (double)totalRemoteMarkups;
                var individualWeight = weight/totalOperationsForMarkups;
                RaiseTaskMessageUpdatedEvent(Resources.StrDownloadingMarkupsDot3X);

                var overallInnerCurrent = 0d;
                double totalOperationProgress = totalRemoteMarkups;
                // For example, 4 markups move operation progress by 0.25 each, and each markup
                // also adds weight/4 to the task progress.
                var progressPerMarkup = 1/totalOperationProgress;
                CancelToken.ThrowIfCancellationRequested();

                RaiseOperationMessageUpdatedEvent(Resources.StrDownloadingXSessionMarkups, totalRemoteMarkups);
                foreach (var remoteMarkup in resourceContainer.GetMarkups())
                {
                    CancelToken.ThrowIfCancellationRequested();
                    // Download the file if we have to
                    if (!downloadService.Verify(remoteMarkup))
                    {
                        string local = downloadService.GetDownloadPathFor(remoteMarkup);
                        IDownloadOperation operation = downloadService.Download(remoteMarkup);
                        operation.Download(local, null);
                        
                        if (!downloadService.Verify(remoteMarkup))
                        {
                            throw new InvalidOperationException(string.Format(
                                Resources.ErrFailedToVerifyThatMarkupXDownloadedCorrectly, remoteMarkup.MarkupID));
                        }
                    }
                    // Update the weight of the operation
                    overallInnerCurrent += progressPerMarkup;
                    RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                    // Update the opverall weight of the operation
                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Same pattern for markup resources, with byte progress through the shared callback.
        /// Operation progress is reset to 0 for each resource.
        /// </summary>
        private void DownloadMarkupResources(IStudioRemoteDownloadService downloadService,
            DocumentResourceContainer resourceContainer, double weight, ref double overallCurrent)
        {
            var totalRemoteMarkupResources = resourceContainer.GetMarkupResources().Count();
            if (totalRemoteMarkupResources > 0)
            {
                var totalOperationsForMarkupResources =
                    (double) resourceContainer.GetMarkupResources().Count();
                var individualWeight = weight/totalOperationsForMarkupResources;
                RaiseTaskMessageUpdatedEvent(Resources.StrDownloadingMarkupResources);

                RaiseOperationMessageUpdatedEvent(Resources.StrDownloadingXMarkupResources, totalRemoteMarkupResources);
                CancelToken.ThrowIfCancellationRequested();
                foreach (var remoteMarkupResource in resourceContainer.GetMarkupResources())
                {
                    CancelToken.ThrowIfCancellationRequested();
                    RaiseOperationProgressUpdatedEvent(0);

                    // Download the file if we have to
                    if (!downloadService.Verify(remoteMarkupResource))
                    {
                        string local = downloadService.GetDownloadPathFor(remoteMarkupResource);
                        IDownloadOperation operation = downloadService.Download(remoteMarkupResource);
                        operation.Download(local, OnDownloadProgressUpdated);

                        if (!downloadService.Verify(remoteMarkupResource))
                        {
                            throw new InvalidOperationException(string.Format(
                                Resources.ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly, remoteMarkupResource.ResourceID));
                        }
                    }
                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Same pattern for 3D views. No byte callback is passed, so operation progress steps by
        /// 1/count per view.
        /// </summary>
        private void DownloadViews(IStudioRemoteDownloadService downloadService,
            DocumentResourceContainer resourceContainer, double weight, ref double overallCurrent)
        {
            var totalRemoteViews = resourceContainer.GetViews().Count();
            if (totalRemoteViews > 0)
            {
                var totalOperationsForViews = (double) totalRemoteViews;
                var individualWeight = weight/totalOperationsForViews;
                RaiseTaskMessageUpdatedEvent(Resources.StrDownloadingViews);

                var overallInnerCurrent = 0d;
                double totalOperationProgress = totalRemoteViews;
                var progressPerView = 1/totalOperationProgress;
                CancelToken.ThrowIfCancellationRequested();

                RaiseOperationMessageUpdatedEvent(Resources.StrDownloadingXViews, totalRemoteViews);
                foreach (var remoteView in resourceContainer.GetViews())
                {
                    CancelToken.ThrowIfCancellationRequested();
                    // Download the file if we have to
                    if (!downloadService.Verify(remoteView))
                    {
                            string local = downloadService.GetDownloadPathFor(remoteView);
                            IDownloadOperation operation = downloadService.Download(remoteView);
                            operation.Download(local, null);
                            
                            if (!downloadService.Verify(remoteView))
                            {
                                throw new InvalidOperationException(string.Format(
                                Resources.StrFailedToVerifyThatViewXDownloadedCorrectly, remoteView.ViewID));
                            }
                    }

                    // Update the weight of the operation
                    overallInnerCurrent += progressPerView;
                    RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                    // Update the opverall weight of the operation
                    overallCurrent += individualWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// For each downloaded document: open a working copy at the session's local file path,
        /// apply markups, markup resources, sequences and views through a DocumentBuilder, then
        /// save it to the temporary folder under its FileName. The move stage finds these saved
        /// files by that name.
        /// </summary>
        private void PrepareDocuments(DocumentResourceContainer resourceContainer, double weight, ref double overallCurrent)
        {
            var totalDocuments = resourceContainer.GetDocuments().Count();
            if (totalDocuments > 0)
            {
                var totalDocumentWork = (double) resourceContainer.GetDocuments().Count();
                var individualDocumentWeight = weight/totalDocumentWork;

                CancelToken.ThrowIfCancellationRequested();
                foreach (var remoteDocument in resourceContainer.GetDocuments())
                {
                    CancelToken.ThrowIfCancellationRequested();
                    // Tell the user what's going on
                    RaiseTaskMessageUpdatedEvent(Resources.StrBuildingDocumentX, remoteDocument.FileName);

                    // Setup a place to work with the document
                    string localPath = SessionDocument.GetLocalFileName(session.SessionID, remoteDocument.FileName);
                    // A failed open stops the whole stage with an error naming the file. Nothing
                    // is saved for this document or for any that follow.
                    var success = remoteDocument.OpenDocument(Revu.Application, localPath, true);
                    if (!success)
                        throw new InvalidOperationException(string.Format(Resources.ErrFailedToOpenXForProcessing,
                            remoteDocument.FileName));
                    Application.DoEvents();

                    // Create a Document Builder for the StudioRemoteDocument
                    IDocumentBuilder documentBuilder = new DocumentBuilder(remoteDocument);

                    // Work with the individual primitives
                    const double totalDocumentOperations = 5;
                    // Five equal steps per document: four apply passes and the save. For example,
                    // 0.25 over 2 documents gives 0.125 per document and 0.025 per step.
                    var individualPrimitiveWeight = individualDocumentWeight/totalDocumentOperations;
                    // The passes run in a fixed order: markups, then markup resources, then
                    // sequences, then views. DoEvents between them keeps the UI responsive during
                    // long builds.
                    ApplyMarkups(documentBuilder, remoteDocument, resourceContainer);

                    Application.DoEvents();
                    CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += individualPrimitiveWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    ApplyMarkupResources(documentBuilder, remoteDocument, resourceContainer);
                    Application.DoEvents();
                    CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += individualPrimitiveWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    ApplySequences(documentBuilder, remoteDocument, resourceContainer);
                    Application.DoEvents();
                    CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += individualPrimitiveWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    ApplyViews(documentBuilder, remoteDocument, resourceContainer);
                    Application.DoEvents();
                    CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += individualPrimitiveWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);

                    // CombineWithinFolder rejects any FileName that would resolve outside the
                    // temporary folder.
                    string destination = CombineWithinFolder(config.TempFinalizationFolder, remoteDocument.FileName);
                    SaveDocument(documentBuilder, destination);
                    overallCurrent += individualPrimitiveWeight;
                    RaiseTaskProgressUpdatedEvent(overallCurrent);
                    CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                RaiseTaskProgressUpdatedEvent(overallCurrent);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Applies every markup registered for this document, stepping operation progress by
        /// 1/count. With none, progress jumps straight to 1 so the bar still shows the pass as
        /// finished.
        /// </summary>
        private void ApplyMarkups(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer resourceContainer)
        {
            RaiseOperationProgressUpdatedEvent(0);
            var markups = resourceContainer.GetMarkupsFor(document).Count();
            if (markups > 0)
            {
                RaiseOperationMessageUpdatedEvent(Resources.StrApplyingXMarkupsToY,
                    markups, document.FileName);

                var overallInnerCurrent = 0d;
                var totalMarkupsToApply = (double) markups;
                var individualMarkupProgress = 1/totalMarkupsToApply;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                CancelToken.ThrowIfCancellationRequested();
                foreach (var remote in resourceContainer.GetMarkupsFor(document))
                {
                    CancelToken.ThrowIfCancellationRequested();
                    documentBuilder.ApplyMarkup(remote);
                    overallInnerCurrent += individualMarkupProgress;
                    RaiseOperationProgressUpdatedEvent(overallInnerCurrent);
                }
            }
            else
            {
                RaiseOperationProgressUpdatedEvent(1);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Applies resources markup by markup, with the step based on the total across all of the
        /// document's markups. For example, markups with 3 and 1 resources give 4 steps of 0.25.
        /// </summary>
        private void ApplyMarkupResources(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer resourceContainer)
        {
            RaiseOperationProgressUpdatedEvent(0);
            var totalResources = resourceContainer.GetMarkupsFor(document).Sum(markup => resourceContainer.GetMarkupResourcesFor(markup).Count());
            if (totalResources > 0)
            {
                RaiseOperationMessageUpdatedEvent(Resources.StrApplyingXMarkupResourcesToY,
                    totalResources, document.FileName);

                var overallInnerCurrent = 0d;
                var totalResources2 = (double) totalResources;
                var individualMarkupProgress = 1/totalResources2;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                CancelToken.ThrowIfCancellationRequested();
                foreach (var remoteMarkup in resourceContainer.GetMarkupsFor(document))
                {
                    CancelToken.ThrowIfCancellationRequested();
                    foreach (var remote in resourceContainer.GetMarkupResourcesFor(remoteMarkup))
                    {
                        CancelToken.ThrowIfCancellationRequested();
                        documentBuilder.ApplyMarkupResource(remote);
                        overallInnerCurrent += individualMarkupProgress;
                        RaiseOperationProgressUpdatedEvent(overallInnerCurrent);
                    }
                }
            }
            else
            {
                RaiseOperationProgressUpdatedEvent(1);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Applies the document's sequences with the same step pattern. With none, operation
        /// progress is set to 1.
        /// </summary>
        private void ApplySequences(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer resourceContainer)
        {
            RaiseOperationProgressUpdatedEvent(0);
            var totalSequences = resourceContainer.GetSequencesFor(document).Count();
            if (totalSequences > 0)
            {
                RaiseOperationMessageUpdatedEvent(Resources.StrApplyingXSequencesToY,
                    totalSequences, document.FileName);

                var overallInnerCurrent = 0d;
                var totalSequencesToApply = (double) totalSequences;
                var individualMarkupProgress = 1/totalSequencesToApply;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                CancelToken.ThrowIfCancellationRequested();
                foreach (var remote in resourceContainer.GetSequencesFor(document))
                {
                    CancelToken.ThrowIfCancellationRequested();
                    documentBuilder.ApplySequence(remote);
                    overallInnerCurrent += individualMarkupProgress;
                    RaiseOperationProgressUpdatedEvent(overallInnerCurrent);
                }
            }
            else
            {
                RaiseOperationProgressUpdatedEvent(1);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Applies the document's 3D views with the same step pattern. With none, operation
        /// progress is set to 1.
        /// </summary>
        private void ApplyViews(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer resourceContainer)
        {
            RaiseOperationProgressUpdatedEvent(0);
            var totalViews = resourceContainer.GetViewsFor(document).Count();
            if (totalViews > 0)
            {
                RaiseOperationMessageUpdatedEvent(Resources.StrApplyingXViewsToY, totalViews, document.FileName);
                var overallInnerCurrent = 0d;
                var totalViewsToApply = (double) totalViews;
                var individualMarkupProgress = 1/totalViewsToApply;
                RaiseOperationProgressUpdatedEvent(overallInnerCurrent);

                CancelToken.ThrowIfCancellationRequested();
                foreach (var remote in resourceContainer.GetViewsFor(document))
                {
                    CancelToken.ThrowIfCancellationRequested();
                    documentBuilder.ApplyView(remote);
                    overallInnerCurrent += individualMarkupProgress;
                    RaiseOperationProgressUpdatedEvent(overallInnerCurrent);
                }
            }
            else
            {
                RaiseOperationProgressUpdatedEvent(1);
                CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Saves the built document to the given path with config.UserIDs. Operation progress shows
        /// only 0 before the save and 1 after it.
        /// </summary>
        private void SaveDocument(IDocumentBuilder documentBuilder, string path)
        {
            RaiseOperationMessageUpdatedEvent(Resources.StrSavingDocumentX, Path.GetFileName(path));
            RaiseOperationProgressUpdatedEvent(0);
            CancelToken.ThrowIfCancellationRequested();
            documentBuilder.SaveDocumentTo(path, config.UserIDs);
            RaiseOperationProgressUpdatedEvent(1);
            CancelToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Byte-progress callback for document and resource downloads. It reports the downloaded
        /// fraction and an "X of Y" note, then sets args.Cancel from the token so a user cancel can
        /// stop a download in progress.
        /// </summary>
        private void OnDownloadProgressUpdated(DownloadEventArgs args)
        {
            // Math.Max keeps the divisor at least 1, so an unknown or zero total gives 0 instead
            // of dividing by zero. For example, 500 of 2000 bytes gives 0.25.
            var progress = args.TotalBytesDownloaded/Math.Max(1, (double) args.TotalBytesToDownload);
            string note = string.Format(Resources.StrXOfY, args.TotalBytesDownloaded.ToByteString(),
                args.TotalBytesToDownload.ToByteString());
            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);

            // Handle any user cancellations
            args.Cancel = CancelToken.IsCancellationRequested;
        }

        /// <summary>
        /// Tests a session document's SourcePath with ADMS.IsADMS.
        /// </summary>
        private static bool IsADMS(ISessionDocument p)
        {
            return ADMS.IsADMS(p.SourcePath);
        }

        /// <summary>
        /// Path of a document's temp file, using the same containment check as the build stage.
        /// </summary>
        private string SaveAsToLocalPath(ISessionDocument p)
        {
            return CombineWithinFolder(config.TempFinalizationFolder, p.FileName);
        }

        /// <summary>
        /// Path of a document inside the specified folder, checked the same way.
        /// </summary>
        private string SaveAsToSpecifiedPath(ISessionDocument p)
        {
            return CombineWithinFolder(config.SpecifiedFolder, p.FileName);
        }

        /// <summary>
        /// Joins a folder and a file name and throws unless the full result lies inside the
        /// folder's full path. For example, folder C:\Temp with ..\a.pdf resolves to C:\a.pdf,
        /// which does not start with C:\Temp\, so it throws. A rooted file name fails the same way,
        /// because Path.Combine then returns the file name unchanged. A null or empty folder means
        /// the current directory.
        /// </summary>
        private static string CombineWithinFolder(string folder, string fileName)
        {
            string combined = Path.Combine(folder ?? string.Empty, fileName);
            // The trailing separator makes the prefix test match whole folder names, so
            // C:\Temp2\a.pdf is not accepted as inside C:\Temp.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(combined);
            // The comparison ignores case, as Windows paths do.
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException(string.Format(Resources.ErrFailedToPrepareXForFinalization, fileName));
            // The combined path is returned as built, not the fully resolved one.
            return combined;
        }

        /// <summary>
        /// Passed as a method group to Select in PrepareForSaveAsCopy.
        /// </summary>
        private static string SourcePath(ISessionDocument p)
        {
            return p.SourcePath;
        }

        /// <summary>
        /// Holds the downloaded models. Documents sit in a set, and each other item type maps the
        /// child to its parent, so one parent can have many children. Each getter returns a new
        /// list, so callers can enumerate safely while the maps stay unchanged.
        /// </summary>
        private class DocumentResourceContainer
        {
            private readonly HashSet<StudioRemoteDocument> documents;
            /// <summary>
            /// Keys are the child items, so registering the same markup, resource, view or sequence
            /// twice makes Dictionary.Add throw ArgumentException.
            /// </summary>
            private readonly Dictionary<StudioRemoteMarkup, StudioRemoteDocument> markups;
            private readonly Dictionary<StudioRemoteMarkupResource, StudioRemoteMarkup> markupResources;
            private readonly Dictionary<StudioRemoteView, StudioRemoteDocument> views;
            private readonly Dictionary<StudioRemoteSequences, StudioRemoteDocument> sequences;

            public DocumentResourceContainer()
            {
                documents = new HashSet<StudioRemoteDocument>();
                markups = new Dictionary<StudioRemoteMarkup, StudioRemoteDocument>();
                markupResources = new Dictionary<StudioRemoteMarkupResource, StudioRemoteMarkup>();
                views = new Dictionary<StudioRemoteView, StudioRemoteDocument>();
                sequences = new Dictionary<StudioRemoteSequences, StudioRemoteDocument>();
            }

            /// <summary>
            /// HashSet.Add ignores a document that is already present instead of throwing.
            /// </summary>
            public void Register(StudioRemoteDocument studioRemoteDocument)
            {
                documents.Add(studioRemoteDocument);
            }

            public void Register(StudioRemoteDocument studioRemoteDocument, StudioRemoteMarkup studioRemoteMarkup)
            {
                markups.Add(studioRemoteMarkup, studioRemoteDocument);
            }

            public void Register(StudioRemoteMarkup studioRemoteMarkup, StudioRemoteMarkupResource studioRemoteMarkupResource)
            {
                markupResources.Add(studioRemoteMarkupResource, studioRemoteMarkup);
            }

            public void Register(StudioRemoteDocument studioRemoteDocument, StudioRemoteView studioRemoteView)
            {
                views.Add(studioRemoteView, studioRemoteDocument);
            }

            public void Register(StudioRemoteDocument studioRemoteDocument, StudioRemoteSequences studioRemoteSequence)
            {
                sequences.Add(studioRemoteSequence, studioRemoteDocument);
            }

            public IEnumerable<StudioRemoteDocument> GetDocuments()
            {
                return documents.ToList();
            }

            /// <summary>
            /// Insertion order is not part of the Dictionary contract, so callers should not depend
            /// on the order of the returned items.
            /// </summary>
            public IEnumerable<StudioRemoteMarkup> GetMarkups()
            {
                return markups.Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteMarkupResource> GetMarkupResources()
            {
                return markupResources.Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteSequences> GetSequences()
            {
                return sequences.Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteView> GetViews()
            {
                return views.Select(p => p.Key).ToList();
            }


            /// <summary>
            /// Scans every entry and compares its parent with ==, so each lookup costs time
            /// proportional to the total number of markups.
            /// </summary>
            public IEnumerable<StudioRemoteMarkup> GetMarkupsFor(StudioRemoteDocument studioRemoteDocument)
            {
                return markups.Where(p => p.Value == studioRemoteDocument).Select(p => p.Key).ToList();
            }

            /// <summary>
            /// Same linear scan, filtering resources by their parent markup.
            /// </summary>
            public IEnumerable<StudioRemoteMarkupResource> GetMarkupResourcesFor(StudioRemoteMarkup studioRemoteMarkup)
            {
                return
                    markupResources.Where(p => p.Value == studioRemoteMarkup).Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteView> GetViewsFor(StudioRemoteDocument studioRemoteDocument)
            {
                return views.Where(p => p.Value == studioRemoteDocument).Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteSequences> GetSequencesFor(StudioRemoteDocument studioRemoteDocument)
            {
                return sequences.Where(p => p.Value == studioRemoteDocument).Select(p => p.Key).ToList();
            }
        }

        /// <summary>
        /// Treats two session documents as equal when their DocumentID values match. The ID itself
        /// serves as the hash code, so the HashSet in the move stage removes entries with repeated
        /// IDs.
        /// </summary>
        private class SessionDocumentEqualityComparer : IEqualityComparer<ISessionDocument>
        {
            public bool Equals(ISessionDocument x, ISessionDocument y)
            {
                return x.DocumentID == y.DocumentID;
            }

            public int GetHashCode(ISessionDocument obj)
            {
                return obj.DocumentID;
            }
        }
    }
}
