namespace Mirilix.Windows.Tabs.Studio.Models
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Framework.DMS;
    using Mirilix.Framework.DocComponents;
    using DradeZa;
    using DradeZa.Util;
    using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Data.ResponseObjects;
    using Mirilix.Windows.Tabs.Studio.Projects.DMS;
    using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
    using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
    using Mirilix.Windows.Tabs.Studio.Sessions.Services;
    using Mirilix.Core.Localization;
    using DradeZa.Remote;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Services;
    using IDocumentBuilder = Mirilix.Windows.Tabs.Studio.Sessions.Finalization.IDocumentBuilder;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    using SessionReportOptions = Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration.SessionReportOptions;
    using StudioServerVersions = Mirilix.Utilities.Collaboration.StudioServerVersions;

    public class FinalizeSessionModel : AbstractLoggableTask
    {
        #region Fields

        private readonly ISession session;
        private readonly IStudioClient studioClient;
        private readonly IStudioWebService studioWebService;
        private readonly FinalizeSessionConfig finalizeSessionConfig;
        private readonly SessionReportOptions reportOptions;
        private readonly Documents finalDocs;
        private CancellationToken cancelToken;

        #endregion Fields

        #region Constructors and Destructors

        public FinalizeSessionModel(ISession pSession, IStudioClient pStudioClient, IStudioWebService pStudioWebService, FinalizeSessionConfig pConfig, SessionReportOptions pReportOptions)
        {
            this.session = pSession;
            this.studioClient = pStudioClient;
            this.studioWebService = pStudioWebService;
            this.finalizeSessionConfig = pConfig;
            this.reportOptions = pReportOptions;
            this.finalDocs = new Documents();

            // Allows user to input password if required.
            this.finalDocs.OnPromptPassword += Mirilix.Framework.Redline.Core.DocumentsOnPromptPassword;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public override string CancelTitle
        {
            get
            {
                return Mirilix.Windows.Properties.Resources.StrCancelFinalization;
            }
        }

        public override string CancelQuestion
        {
            get
            {
                return Mirilix.Windows.Properties.Resources.StrAreYouSureYouWantToCancelFinalizingTheSession;
            }
        }

        #endregion Public Properties

        #region Properties

        protected CancellationToken CancelToken
        {
            get
            {
                return this.cancelToken;
            }

            private set
            {
                this.cancelToken = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Runs the whole finalization. The four build steps run inside try, and the finally block
        /// closes every document in finalDocs before any file is moved or opened. Files are only
        /// copied over their destinations after all four build steps have succeeded.
        /// </summary>
        protected override void Task(CancellationToken cancelToken)
        {
            this.CancelToken = cancelToken;
            // Six equal shares of the top progress bar: resources, files, build, report, documents
            // and report move. Each is 1/6, about 0.1667, so the bar reaches 1.0 only if every
            // step adds its full weight, including steps that have nothing to do.
            const int NUM_TASKS = 6;
            const double WEIGHT = 1.0 / NUM_TASKS;
            double overallCurrent = 0.0;

            try
            {
                this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrFinalizingYourSession);

                this.CancelToken.ThrowIfCancellationRequested();
                DocumentResourceContainer container = this.DownloadResources(WEIGHT, ref overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
                this.DownloadRequiredFiles(container, WEIGHT, ref overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
                this.BuildDocumentsFromResources(container, WEIGHT, ref overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
                this.GenerateSessionReport(container, WEIGHT, ref overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
            }
            finally
            {
                this.finalDocs.CloseAll(false, false);
            }

            // This runs outside the try, so if the build fails or is cancelled nothing is
            // overwritten. It also runs after CloseAll, so the built documents are no longer held
            // open while their temp files are copied.
            this.MoveDocumentsToFinalDestination(WEIGHT, ref overallCurrent);

            this.MoveReportToFinalDestination(WEIGHT, ref overallCurrent);
            
            // This is checked once more after the moves, so a cancel requested during the copies
            // still ends the task as cancelled.
            this.CancelToken.ThrowIfCancellationRequested();
        }

        public void MoveDocumentsToFinalDestination(double weight, ref double overallCurrent)
        {
            // FYI This should always be the last thing we do for a session finalization,
            // or else things like opening would be unreliable while we are copying/checkout things around
            // or for some other odd behavior.
            switch (this.finalizeSessionConfig.SaveOption)
            {
                case SaveOption.SaveAndOverwrite:
                    {
                        #region All Documents to Final Destination

                        // Six sub-steps share this step's weight. With weight 1/6, each sub-step
                        // is worth 1/36, about 0.0278.
                        const double NUM_TASKS = 6;
                        double stepWeight = weight / NUM_TASKS;

                        // A unique hash set that prevents us from trying to perform actions on the same document twice.
                        HashSet<ISessionDocument> remainingDocuments = new HashSet<ISessionDocument>(new SessionDocumentEqualityComparer());
                        // The comparer treats documents with the same DocumentID as one, so a
                        // document listed twice is checked out and copied only once.
                        remainingDocuments.UnionWith(this.session.SessionDocuments);

                        // Handle all 3D Documents First
                        var threeDDocuments = remainingDocuments.Where(p => Mirilix.Framework.Redline.Core.DMSManager.IsADMS(p.SourcePath)).ToList();
                        // Documents are taken out of the set in a fixed order: 3D first, then
                        // Studio Project. Each document lands in exactly one group, and the rest
                        // are plain files on disk.
                        remainingDocuments.ExceptWith(threeDDocuments);

                        // Documents whose source is a Studio Project.
                        var studioKeys = new HashSet<string>();
                        studioKeys.Add("Mirilix Studio Projects");

                        // The localized source name.
                        studioKeys.Add("Studio Projects"); 

                        // The source path is compared exactly against these two names. Any other
                        // source path falls through to the plain-file group.
                        var studioDocuments = remainingDocuments.Where(p => studioKeys.Contains(p.SourcePath)).ToList();
                        remainingDocuments.ExceptWith(studioDocuments);

                        var tempPath = this.finalizeSessionConfig.TempFinalizationFolder;
                        // Directory.EnumerateFiles is lazy, so each First() call below reads the
                        // folder again when it runs. It sees the temp files that exist at that
                        // moment, not a snapshot taken here.
                        var tempFiles = Directory.EnumerateFiles(tempPath);

                        // All checkouts and checks run before any file is moved. A failure in any
                        // group then stops finalization before the first original is replaced.
                        this.CheckoutDocuments(threeDDocuments, stepWeight, ref overallCurrent);
                        var studioFiles = this.EditStudioDocuments(studioDocuments, stepWeight, ref overallCurrent);
                        this.VerifyRemainingDocuments(remainingDocuments, stepWeight, ref overallCurrent);

                        // The moves follow the same group order as the checks. Studio documents
                        // need the project-file table built by EditStudioDocuments.
                        this.MoveFinalizedDmsDocuments(threeDDocuments, tempFiles, stepWeight, ref overallCurrent);
                        this.MoveFinalizedStudioDocuments(studioDocuments, tempFiles, studioFiles, stepWeight, ref overallCurrent);
                        this.MoveFinalizedDocuments(remainingDocuments, tempFiles, stepWeight, ref overallCurrent);

                        #endregion All Documents to Final Destination

                        break;
                    }

                case SaveOption.SaveToSpecifiedFolder:
                    {
                        #region Documents to Specified Folder

                        // Move all the files on disk to the specified destination.
                        IDictionary<string, string> documentTable = this.session.SessionDocuments.ToDictionary(
                            // Temp Document Location
                            p => Path.Combine(this.finalizeSessionConfig.TempFinalizationFolder, p.FileName),

                            // Final User-Specified Destination
                            p => Path.Combine(this.finalizeSessionConfig.SpecifiedFolder, p.FileName));

                        // The progress for this portion of the task is split between verifying the destinations
                        // and copying the documents.
                        const double NUM_TASKS = 2;
                        double stepWeight = weight / NUM_TASKS;

                        // Every destination must not already exist (mustNotExist is true), so
                        // saving to a folder never silently replaces a file.
                        this.VerifyDestinationPaths(documentTable.Values, stepWeight, ref overallCurrent);
                        // The copies are opened only when the session is not set to close on
                        // finish.
                        this.OpenFinalDocuments(documentTable, !this.finalizeSessionConfig.CloseOnFinish, stepWeight, ref overallCurrent);

                        #endregion Documents to Specified Folder

                        break;
                    }
                default:
                    // Any other save option leaves the built files in the temp folder and moves
                    // nothing.
                    return;
            }
        }

        /// <summary>
        /// Generates the session report but does not put it in its final destination.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        private void GenerateSessionReport(DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            this.CancelToken.ThrowIfCancellationRequested();
            if (this.reportOptions.Enabled)
            {
                this.RaiseBottomMessageUpdatedEvent(CoreLoc.Translated.StrGeneratingReportFormatEllipses, Path.GetFileName(this.reportOptions.FullPath));

                SessionReportGenerator generator = new SessionReportGenerator(this.session);
                generator.CreateReport(this.reportOptions, this.reportOptions.TempPath, container);
            }

            // This adds the full weight whether or not a report was made, so the progress total
            // stays the same either way.
            overallCurrent += weight;
            this.RaiseTopProgressUpdatedEvent(overallCurrent);
            this.CancelToken.ThrowIfCancellationRequested();
        }

        // Move the final report to its place and open it.
        private void MoveReportToFinalDestination(double weight, ref double overallCurrent)
        {
            // The weight is split evenly between checking the report path and copying the report,
            // half each.
            if (this.reportOptions.Enabled)
            {
                const int STEPS = 2;
                double stepWeight = weight / STEPS;

                Dictionary<string, string> documentTable = new Dictionary<string, string>();

                // Should always be either a pdf or pdf.redline, either way this is fine and the
                // truth is there should only ever be one entry in this dictionary.
                documentTable.Add(this.reportOptions.TempPath, this.reportOptions.FullPath);

                this.VerifyDestinationPaths(documentTable.Values, stepWeight, ref overallCurrent);
                this.OpenFinalDocuments(documentTable, true, stepWeight, ref overallCurrent);
            }
            else
            {
                // Just increment the progress bars directly.
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Used within the copy step.
        /// Copies the documents to their final destination and optionally opens them in Revu.
        /// </summary>
        /// <param name="documentTable">Mapping of temp paths to actual destination paths.</param>
        /// <param name="useComposite">Whether to open the copied documents.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void OpenFinalDocuments(IDictionary<string, string> documentTable, bool useComposite, double weight, ref double overallCurrent)
        {
            // The keys are copied to a list first, so the dictionary is only read while the loop
            // runs.
            List<string> tempDocuments = documentTable.Keys.ToList();

            int numberOfDocuments = tempDocuments.Count();
            // With no documents, the whole weight is added in one go instead of divided by zero.
            if (numberOfDocuments > 0)
            {
                double documentWeight = (double)numberOfDocuments;
                // Example: a weight of 0.5 over 4 documents advances the bar by 0.125 per copy.
                double stepWeight = weight / documentWeight;

                foreach (string srcPath in tempDocuments)
                {
                    var dstPath = documentTable[srcPath];
                    this.CopyToDestinationAndOpen(srcPath, dstPath, useComposite);
                    this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrXCopiedToY, Path.GetFileName(srcPath), dstPath);

                    // Tick
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Copies a document over its destination and opens it if requested.
        /// </summary>
        /// <param name="sourcePath">The path of the finalized document.</param>
        /// <param name="destinationPath">The final destination of the document.</param>
        /// <param name="open">Whether to open the document after copying.</param>
        private void CopyToDestinationAndOpen(string sourcePath, string destinationPath, bool open)
        {
            // File.Copy without overwrite throws if the target exists, so any existing file is
            // deleted first.
            if (File.Exists(destinationPath))
            {
                File.Delete(destinationPath);
            }

            File.Copy(sourcePath, destinationPath);
            this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrOpeningX, destinationPath);

            if (open)
            {
                // BeginInvoke queues the open on the application thread and does not wait for it.
                // An exception thrown there never reaches this task, so it is caught and reported
                // inside the delegate.
                Revu.Application.GetInvoker().BeginInvoke(
                    delegate()
                    {
                        // The result starts at -1, a value outside the normal results, and stays
                        // there if Open throws.
                        DradeZa.Documents.DocumentOpenResultEnu docOpenResult = (DradeZa.Documents.DocumentOpenResultEnu)(-1);
                        try
                        {
                            Mirilix.Framework.Redline.Core.Documents.Open(destinationPath, out docOpenResult);
                        }
                        catch (Exception exception)
                        {
                            PDFUtil.Report.Err(exception);
                        }
                    });
            }

            // Pumps pending window messages so the queued open and the progress updates can be
            // processed while this loop keeps going.
            Application.DoEvents();
        }

        /// <summary>
        /// A routine for checking out all 3D documents that are associated with this session.
        /// </summary>
        /// <param name="sessionFiles">The documents to check out.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void CheckoutDocuments(IEnumerable<ISessionDocument> sessionFiles, double weight, ref double overallCurrent)
        {
            // Each 3D document is checked out into the session before any file is replaced.
            int numberOfDocuments = sessionFiles.Count();

            // Checkout the 3D Cards we need.
            if (numberOfDocuments > 0)
            {
                double dmsDocumentWeight = (double)numberOfDocuments;
                double stepWeight = weight / dmsDocumentWeight;

                foreach (ISessionDocument target in sessionFiles)
                {
                    this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrCheckingOutX, target.SourcePath);
                    ADMSDocument dmsDocument = null;

                    // Invoke blocks until the checkout finishes on the application thread, so
                    // dmsDocument has been assigned before its LocalFileName is read below.
                    Revu.Application.GetInvoker().Invoke(
                        delegate()
                        {
                            dmsDocument = Mirilix.Framework.Redline.Core.DMSManager.CheckOutToSession(target.SourcePath);
                        });

                    Application.DoEvents();

                    // The checked-out local file may exist, but it must be writable and its folder
                    // must accept new files.
                    this.VerifyFilePath(dmsDocument.LocalFileName, false);
                    
                    // Tick
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// A routine for validating all Studio Project documents that are associated with this session
        /// and looking up their project files.
        /// </summary>
        /// <param name="studioSessionDocuments">The documents to validate.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private IDictionary<int, IStudioProjectFile> EditStudioDocuments(IEnumerable<ISessionDocument> studioSessionDocuments, double weight, ref double overallCurrent)
        {
            // The table is keyed by session DocumentID. MoveFinalizedStudioDocuments looks each
            // document up here again, so every Studio document that passes these checks must be
            // added.
            Dictionary<int, IStudioProjectFile> projectFileTable = new Dictionary<int, IStudioProjectFile>();
            int numberOfDocuments = studioSessionDocuments.Count();

            if (numberOfDocuments > 0)
            {
                double fileWeight = (double)numberOfDocuments;
                double stepWeight = weight / fileWeight;

                foreach (ISessionDocument target in studioSessionDocuments)
                {
                    // First get the correct project ID - this involves sending another Hit to
                    // Studio Services
                    var docInfo = this.studioWebService.GetSessionDocumentInfo(this.session.SessionID, target.DocumentID);
                    // Only the first entry of each response is used. The project item ID and the
                    // public project ID come from the session document, not from the open project.
                    var id = docInfo.SessionDocuments[0].ProjectItemID;
                    var projectId = docInfo.SessionDocuments[0].PublicProjectID;
                    // An empty project ID or an item ID of -1 means the session document no longer
                    // points to a project file, so finalization stops.
                    if (string.IsNullOrEmpty(projectId) || id == -1)
                    {
                        throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument, target.Name));
                    }

                    // Look up the project item behind the session document.
                    var docItemInfo = this.studioWebService.GetProjectItemInfo(projectId, id);

                    // The Studio path of the source document, used for reporting.
                    var projectRelativePath = docItemInfo.ProjectFiles[0].Path;
                    var hostname = StudioManager.HostnameProvider.DisplayHostname;
                    var studioPath = new StudioPathString(hostname, this.session.GetProjectID(), projectRelativePath);

                    // It should be locked to the current user
                    var lockedByEmail = docItemInfo.ProjectFiles[0].LockOwnerEmail.ToLower();
                    var activeAttendeeEmail = this.session.ActiveAttendee.Email.ToLower();
                    if (lockedByEmail != activeAttendeeEmail)
                    {
                        throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToAcquireLockForX, studioPath.ToString()));
                    }

                    // Ok this is the messy bit, checking whether we are in the project or not - this isn't very pleasant but is required here to that we are not
                    // replacing documents which don't belong to us.
                    if (!this.studioClient.InProject)
                    {
                        throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrPleaseJoinProjectXAndTryAgain, projectId));
                    }

                    if (!this.studioClient.ActivelyInProject(projectId))
                    {
                        throw new InvalidOperationException(Mirilix.Windows.Properties.Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                    }

                    var projectContext = this.studioClient.ActiveProject;
                    var projectFile = projectContext.LoadProjectFileByID(id);
                    // A local pending change on the project file would be replaced by the
                    // finalized copy, so finalization stops instead.
                    if (projectContext.HasPendingChange(projectFile))
                    {
                        // We don't want to step on anyone's toes.
                        throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrTheProjectFileXHasAPendingChange, projectFile.Name));
                    }

                    var fileSystem = projectContext.GetFileSystem();
                    var workingCopyPath = fileSystem.GetWorkingCopyPathFor(projectFile);

                    // Pumps window messages between the web calls and the disk check so the UI
                    // keeps responding.
                    Application.DoEvents();

                    // Make sure the working copy can be written.
                    this.VerifyFilePath(workingCopyPath, false);

                    // Tick
                    projectFileTable.Add(target.DocumentID, projectFile);
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }

            return projectFileTable;
        }

        /// <summary>
        /// Verifies that the remaining documents associated with this session can be overwritten.
        /// </summary>
        /// <param name="sessionDocuments">The documents to verify.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void VerifyRemainingDocuments(IEnumerable<ISessionDocument> sessionDocuments, double weight, ref double overallCurrent)
        {
            // All the remaining files that didn't qualify as a 3D Document or a Studio Project Document.
            List<string> sourcePaths = sessionDocuments.Select(p => p.SourcePath).ToList();
            int numberOfDocuments = sourcePaths.Count();
            double remainingFilesWeight = (double)numberOfDocuments;
            // Each remaining file adds an equal share. Example: a weight of 1/36 over 3 files
            // gives 1/108 per file.
            double stepWeight = weight / remainingFilesWeight;

            foreach (string sourcePath in sourcePaths)
            {
                // mustNotExist is false here because these files are meant to be overwritten. Only
                // their writability is checked.
                this.VerifyFilePath(sourcePath, false);

                // Tick
                overallCurrent += stepWeight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Verifies that the given destinations are free and can be written.
        /// </summary>
        /// <param name="destinations">The destination paths.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void VerifyDestinationPaths(IEnumerable<string> destinations, double weight, ref double overallCurrent)
        {
            int numberOfDocuments = destinations.Count();
            if (numberOfDocuments > 0)
            {
                double documentWeight = (double)numberOfDocuments;
                double stepWeight = weight / documentWeight;

                // Each destination is checked with mustNotExist set to true.
                foreach (string dstPath in destinations)
                {
                    this.VerifyFilePath(dstPath, true);

                    // Tick
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Verifies that a file can be written at the given path.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="mustNotExist">Whether an existing file at the path is an error.</param>
        private void VerifyFilePath(string path, bool mustNotExist = false)
        {
            // The directory is taken before any checks because it is used in all three branches:
            // existing file, existing folder and new folder.
            string directory = Path.GetDirectoryName(path);
            if (File.Exists(path))
            {
                // Only new destinations pass this flag. Files that will be overwritten skip this
                // branch.
                if (mustNotExist)
                {
                    throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrCannotFinalizeBecauseTheFileXAlreadyExists, path));
                }

                FileInfo info = new FileInfo(path);
                if (info.Attributes.HasFlag(FileAttributes.Device))
                {
                    throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyFileXBecauseItPointsToADevice, path));
                }

                if (info.Attributes.HasFlag(FileAttributes.Directory))
                {
                    throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyFileXBecauseItPoitnsToADirectory, path));
                }

                if (info.Attributes.HasFlag(FileAttributes.Directory))
                {
                    throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyFileXBecauseItIsReadOnly, path));
                }

                // An existing file alone is not enough. Its folder must also accept a new file.
                this.VerifyDirectoryIsWritable(directory);
                return;
            }

            // The file is missing but its folder exists, so only writability is tested.
            if (Directory.Exists(directory))
            {
                this.VerifyDirectoryIsWritable(directory);
                return;
            }

            // The folder is missing and is created here. Any failure is reported as the folder not
            // being available for writing.
            try
            {
                Directory.CreateDirectory(directory);
            }
            catch
            {
                throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting, directory));
            }

            this.VerifyDirectoryIsWritable(directory);
        }

        /// <summary>
        /// Verifies that a directory can be written by creating and removing a temporary file in it.
        /// </summary>
        /// <param name="directory">The directory to test.</param>
        private void VerifyDirectoryIsWritable(string directory)
        {
            try
            {
                // A fresh GUID name keeps the probe file from colliding with an existing file.
                string testPath = Path.Combine(directory, Guid.NewGuid().ToString());
                try
                {
                    // Creating with write access and no sharing proves the folder accepts a new
                    // file that this process holds exclusively.
                    using (FileStream stream = new FileStream(testPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        stream.Close();
                    }
                }
                finally
                {
                    if (File.Exists(testPath))
                    {
                        File.Delete(testPath);
                    }
                }
            }
            catch
            {
                throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting, directory));
            }
        }

        /// <summary>
        /// Checks out the 3D documents and moves the newly finalized documents over their cached copies.
        /// </summary>
        /// <param name="sessionFiles">The documents that are associated with this session.</param>
        /// <param name="tempFiles">The paths where the files are currently located on disk.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void MoveFinalizedDmsDocuments(IEnumerable<ISessionDocument> sessionFiles, IEnumerable<string> tempFiles, double weight, ref double overallCurrent)
        {
            int numberOfDocuments = sessionFiles.Count();
            if (numberOfDocuments > 0)
            {
                double documentWeight = (double)numberOfDocuments;
                double stepWeight = weight / documentWeight;

                foreach (var target in sessionFiles)
                {
                    var targetSourcePath = target.SourcePath;
                    // First() throws InvalidOperationException when no temp file matches the
                    // document name. The match ignores case, so "Plan.PDF" matches "plan.pdf".
                    var tempPath = tempFiles.First(p => Path.GetFileName(p).ToLower() == target.Name.ToLower());

                    string dmsDocumentCachePath = null;
                    bool checkoutSuccess = false;
                    Revu.Application.GetInvoker().Invoke(
                        delegate()
                        {
                            // CheckOut runs synchronously on the application thread. It returns
                            // whether it worked and gives the path of the local cached copy that
                            // will be replaced.
                            checkoutSuccess = Mirilix.Framework.Redline.Core.DMSManager.CheckOut(targetSourcePath, out dmsDocumentCachePath);
                        });

                    if (checkoutSuccess)
                    {
                        // The cached copy is deleted before the finalized file is copied in,
                        // because File.Copy will not overwrite. A failed delete names the document
                        // and keeps the system message.
                        if (File.Exists(dmsDocumentCachePath))
                        {
                            try
                            {
                                File.Delete(dmsDocumentCachePath);
                            }
                            catch (Exception ex)
                            {
                                var msg = string.Format(CoreLoc.Translated.ErrFailedToPrepareXForFinalization, targetSourcePath);
                                var topMsg = ex.Message;
                                var finalMsg = string.Format("{0} {1}", msg, topMsg);

                                throw new InvalidOperationException(finalMsg, ex);
                            }
                        }

                        File.Copy(tempPath, dmsDocumentCachePath);
                        this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrOpeningX, targetSourcePath);

                        // The open is queued and not awaited. The checked-out document opens from
                        // its source path, not the cache path.
                        Revu.Application.GetInvoker().BeginInvoke(
                            delegate()
                            {
                                DradeZa.Documents.DocumentOpenResultEnu docOpenResult;
                                Mirilix.Framework.Redline.Core.DMSManager.Open(targetSourcePath, false, false, out docOpenResult, null, false);
                            });

                        Application.DoEvents();
                        this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrXCheckedOutToY, target.FileName, targetSourcePath);
                    }
                    else
                    {
                        // If checkout fails, the whole move stops here. Documents already replaced
                        // earlier in this loop stay replaced.
                        throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToCheckOutX, targetSourcePath));
                    }

                    // Tick
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Replaces the working copies of the Studio Project documents with the newly finalized documents
        /// and opens them so they are checked back in.
        /// </summary>
        /// <param name="sessionFiles">The documents that are associated with this session.</param>
        /// <param name="tempFiles">The paths where the files are currently located on disk.</param>
        /// <param name="projectFileTable">The project files by session document ID.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void MoveFinalizedStudioDocuments(IEnumerable<ISessionDocument> sessionFiles, IEnumerable<string> tempFiles, IDictionary<int, IStudioProjectFile> projectFileTable, double weight, ref double overallCurrent)
        {
            int numberOfDocuments = sessionFiles.Count();
            if (numberOfDocuments > 0)
            {
                double documentWeight = (double)numberOfDocuments;
                double stepWeight = weight / documentWeight;

                foreach (var target in sessionFiles)
                {
                    // The temp file is matched by file name, ignoring case. First() throws if the
                    // build step saved no file with this name.
                    var tempPath = tempFiles.First(p => Path.GetFileName(p).ToLower() == target.Name.ToLower());
                    var projectFile = projectFileTable[target.DocumentID];
                    var projectContext = this.studioClient.ActiveProject;

                    // The working copy cannot be replaced while the file is open, so the user is
                    // asked to close it.
                    if (projectContext.IsOpen(projectFile))
                    {
                        var uri = projectContext.GetURIFor(projectFile);
                        var msg = string.Format(CoreLoc.Translated.ErrFailedToPrepareXForFinalization, uri);
                        var closeMsg = Mirilix.Windows.Properties.Resources.StrPleaseCloseTheFileAndTryAgain;
                        var finalMsg = string.Format("{0} {1}", msg, closeMsg);

                        throw new InvalidOperationException(finalMsg);
                    }

                    // Refreshing the file info is best effort only.
                    try
                    {
                        projectContext.UpdateProjectFileInfo(projectFile);
                    }
                    catch
                    {
                    }

                    // The DMS wrapper is created before the working copy is replaced, so the
                    // document opened below is tied to this project file.
                    var dmsDocument = DMSStudioProjectDocument.FromProjectFile(projectFile.FileNode(), DMSStudioProjectDocument.DocType.Session, Revu.Application.InputManager, Revu.Application.DMSManager);
                    var fileSystem = projectContext.GetFileSystem();
                    fileSystem.ReplaceWorkingCopyWithSpecifiedPath(projectFile, tempPath);

                    this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrOpeningX, projectContext.GetURIFor(projectFile));

                    DradeZa.Document document = null;
                    var workingCopyPath = fileSystem.GetWorkingCopyPathFor(projectFile);
                    // Invoke waits for the open on the application thread, so the DMS link is set
                    // and the check-in is queued before progress moves on.
                    Revu.Application.GetInvoker().Invoke(
                        delegate()
                        {
                            DradeZa.Documents.DocumentOpenResultEnu docOpenResult;
                            document = Mirilix.Framework.Redline.Core.Documents.Open(workingCopyPath, false, out docOpenResult, true, dmsDocument);
                            // The document is treated as opened only when the result equals the
                            // enum's default value and a document came back. Otherwise it is not
                            // linked or queued.
                            if (docOpenResult == default(DradeZa.Documents.DocumentOpenResultEnu) && document != null)
                            {
                                // A different DMS document already attached to the opened file is
                                // closed before it is replaced, so the old one is not left open.
                                if (document.DMSDocument != null && !object.ReferenceEquals(dmsDocument, document.DMSDocument))
                                {
                                    document.DMSDocument.Closed();
                                }

                                document.SetDMSDocument(dmsDocument);

                                // This tells the finalization logic to wait on the checkin so as not cause any issues.
                                projectContext.QueueForSessionFinalization(projectFile);

                                var uri = projectContext.GetURIFor(projectFile);
                                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrXCheckedOutToY, target.FileName, uri);
                            }
                        });

                    // Tick
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Moves the newly finalized documents on disk over the old documents.
        /// </summary>
        /// <param name="sessionFiles">The documents that are associated with this session.</param>
        /// <param name="tempFiles">The paths where the files are currently located on disk.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void MoveFinalizedDocuments(IEnumerable<ISessionDocument> sessionFiles, IEnumerable<string> tempFiles, double weight, ref double overallCurrent)
        {
            int numberOfDocuments = sessionFiles.Count();
            if (numberOfDocuments > 0)
            {
                double remainingFilesWeight = (double)numberOfDocuments;
                double stepWeight = weight / remainingFilesWeight;

                // These remaining files can be overwritten directly.
                foreach (var target in sessionFiles)
                {
                    var targetSourcePath = target.SourcePath;
                    // The same name match as the other move steps. A session document with no
                    // built temp file stops the move here.
                    var tempPath = tempFiles.First(p => Path.GetFileName(p).ToLower() == target.Name.ToLower());

                    // Replace the old documents with what was edited.
                    if (File.Exists(targetSourcePath))
                    {
                        // The source is deleted first because File.Copy does not overwrite. If the
                        // copy then fails, the source stays deleted.
                        File.Delete(targetSourcePath);
                    }

                    File.Copy(tempPath, targetSourcePath);

                    // The copies are reopened only when the session stays open after finishing.
                    if (!this.finalizeSessionConfig.CloseOnFinish)
                    {
                        this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrOpeningX, targetSourcePath);

                        Revu.Application.GetInvoker().BeginInvoke(
                            delegate()
                            {
                                DradeZa.Documents.DocumentOpenResultEnu docOpenResult = (DradeZa.Documents.DocumentOpenResultEnu)(-1);
                                try
                                {
                                    Mirilix.Framework.Redline.Core.Documents.Open(targetSourcePath, out docOpenResult);
                                }
                                catch (Exception exception)
                                {
                                    PDFUtil.Report.Err(exception);
                                }
                            });
                    }

                    this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrXCopiedToY, target.FileName, target.SourcePath);

                    // Tick
                    overallCurrent += stepWeight;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
            }
        }

        /// <summary>
        /// Builds every session document from its downloaded resources and saves it to the temp folder.
        /// </summary>
        /// <param name="container">The downloaded session resources.</param>
        /// <param name="weight">The weight of the current operation relative to the total progress.</param>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        private void BuildDocumentsFromResources(DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            // Each built document is saved under its FileName in the temp folder. The move steps
            // later look the files up there by name.
            int numberOfDocuments = container.GetDocuments().Count();
            if (numberOfDocuments > 0)
            {
                double documentWeight = container.GetDocuments().Count();
                double stepWeight = weight / documentWeight;

                this.CancelToken.ThrowIfCancellationRequested();

                // 5 Things Happen per Document.
                foreach (StudioRemoteDocument target in container.GetDocuments())
                {
                    this.CancelToken.ThrowIfCancellationRequested();
                    this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrBuildingDocumentX, target.FileName);

                    // This is the document's local download path, where DownloadRequiredDocuments
                    // placed the file.
                    var tempDocPath = new StudioRemoteDownloadService(this.session, this.studioWebService).GetDownloadPathFor(target);

                    // If the document cannot be opened, it cannot be built, so finalization stops.
                    var refDocOpenResult = target.OpenDocument(Revu.Application.GetInvoker(), tempDocPath, true, null);

                    if (!refDocOpenResult)
                    {
                        throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToOpenXForProcessing, target.FileName));
                    }

                    Application.DoEvents();

                    var documentBuilder = new DocumentBuilder(target);
                    // Each document's share is split over five equal sub-steps: views, markups,
                    // markup resources, sequences and save. With a stepWeight of 0.1 each sub-step
                    // adds 0.02.
                    const double NUM_STEPS = 5.0;
                    var stepBucket = stepWeight / NUM_STEPS;

                    ////// Handle All The Now Open Documents by View
                    this.ApplyViews(documentBuilder, target, container);
                    Application.DoEvents();
                    this.CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += stepBucket;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);

                    ////// Handle All The Now Open Documents by Markup
                    this.ApplyAnnotations(documentBuilder, target, container);
                    Application.DoEvents();
                    this.CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += stepBucket;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);

                    ////// Handle All The Now Open Documents by Markup Resources
                    this.ApplyMarkupResources(documentBuilder, target, container);
                    Application.DoEvents();
                    this.CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += stepBucket;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);

                    ////// Handle All The Now Open Documents by Sequence
                    this.ApplySequences(documentBuilder, target, container);
                    Application.DoEvents();
                    this.CancelToken.ThrowIfCancellationRequested();
                    overallCurrent += stepBucket;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);

                    ////// Save the Now Open Document
                    var tempPath = Path.Combine(this.finalizeSessionConfig.TempFinalizationFolder, target.FileName);
                    // The file is saved into the finalization temp folder, not back to its
                    // download path.
                    this.SaveBuiltDocumentToTemp(documentBuilder, tempPath);
                    overallCurrent += stepBucket;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                    this.CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                // Just increment the progress
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <param name="document">The document to use.</param>
        private void ApplyAnnotations(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer container)
        {
            // The bottom bar runs from 0 to 1 within each apply step and is reset at its start.
            this.RaiseBottomProgressUpdatedEvent(0.0);

            // Handle all the open document's markups
            var markups = container.GetMarkupsFor(document);
            int markupCount = markups.Count();
            if (markupCount > 0)
            {
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrApplyingXMarkupsToY, markupCount, document.FileName);

                // Just like with GetStudioData, progress-wise all markups are created equal.
                double documentCounter = 0.0;
                double numberOfDocuments = markupCount;
                // Example: with 4 markups each one adds 0.25, so the bottom bar ends at 1.0.
                double documentWeight = 1.0 / numberOfDocuments;

                this.RaiseBottomProgressUpdatedEvent(documentCounter);
                this.CancelToken.ThrowIfCancellationRequested();
                foreach (StudioRemoteMarkup markup in markups)
                {
                    this.CancelToken.ThrowIfCancellationRequested();
                    bool results = documentBuilder.ApplyMarkup(markup);
                    if (!results)
                    {
                        // One markup that cannot be applied stops the whole finalization.
                        throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.StrFormatCannotSave, document.FileName));
                    }
                    else
                    {
                        documentCounter += documentWeight;
                        this.RaiseBottomProgressUpdatedEvent(documentCounter);
                    }
                }
            }
            else
            {
                // With nothing to apply, the bottom bar is set to full at once.
                this.RaiseBottomProgressUpdatedEvent(1);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <param name="document">The document to use.</param>
        private void ApplyMarkupResources(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer container)
        {
            this.RaiseBottomProgressUpdatedEvent(0.0);

            // Handle all of the open document's markup resources.
            int resourceCount = 0;
            foreach (StudioRemoteMarkup markup in container.GetMarkupsFor(document))
            {
                resourceCount += container.GetMarkupResourcesFor(markup).Count();
            }

            if (resourceCount > 0)
            {
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrApplyingXMarkupResourcesToY, resourceCount, document.FileName);

                // Just like with GetStudioData, progress-wise all markups are created equal.
                double markupResourceCounter = 0.0;
                double numberOfMarkupResources = resourceCount;
                // Example: 2 markups with 1 and 3 resources give 4 resources, each worth 0.25 on
                // the bottom bar.
                double markupResourceWeight = 1.0 / numberOfMarkupResources;

                this.RaiseBottomProgressUpdatedEvent(markupResourceCounter);
                this.CancelToken.ThrowIfCancellationRequested();
                foreach (StudioRemoteMarkup markup in container.GetMarkupsFor(document))
                {
                    this.CancelToken.ThrowIfCancellationRequested();
                    foreach (StudioRemoteMarkupResource resource in container.GetMarkupResourcesFor(markup))
                    {
                        this.CancelToken.ThrowIfCancellationRequested();
                        bool results = documentBuilder.ApplyMarkupResource(resource);
                        if (!results)
                        {
                            throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.StrFormatCannotSave, document.FileName));
                        }
                        else
                        {
                            markupResourceCounter += markupResourceWeight;
                            this.RaiseBottomProgressUpdatedEvent(markupResourceCounter);
                        }
                    }
                }
            }
            else
            {
                this.RaiseBottomProgressUpdatedEvent(1);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <param name="document">The document to use.</param>
        private void ApplySequences(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer container)
        {
            this.RaiseBottomProgressUpdatedEvent(0.0);

            // Handle all of the actual document's sequences
            int size = container.GetSequencesFor(document).Count();
            if (size > 0)
            {
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrApplyingXSequencesToY, size, document.FileName);

                // Just like with GetStudioData, progress-wise all markups are created equal.
                double documentCounter = 0;
                double numberOfDocuments = size;
                // Example: 5 sequences advance the bottom bar by 0.2 each.
                double documentWeight = 1.0 / numberOfDocuments;

                this.RaiseBottomProgressUpdatedEvent(documentCounter);
                this.CancelToken.ThrowIfCancellationRequested();
                foreach (StudioRemoteSequences sequence in container.GetSequencesFor(document))
                {
                    this.CancelToken.ThrowIfCancellationRequested();
                    bool results = documentBuilder.ApplySequence(sequence);
                    if (!results)
                    {
                        throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.StrFormatCannotSave, document.FileName));
                    }
                    else
                    {
                        documentCounter += documentWeight;
                        this.RaiseBottomProgressUpdatedEvent(documentCounter);
                    }
                }
            }
            else
            {
                this.RaiseBottomProgressUpdatedEvent(1);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <param name="document">The document to use.</param>
        private void ApplyViews(IDocumentBuilder documentBuilder, StudioRemoteDocument document, DocumentResourceContainer container)
        {
            this.RaiseBottomProgressUpdatedEvent(0.0);

            // Handle all of the actual document's views
            int size = container.GetViewsFor(document).Count();
            if (size > 0)
            {
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrApplyingXViewsToY, size, document.FileName);

                // Just like with GetStudioData, progress-wise all markups are created equal.
                double documentCounter = 0;
                double numberOfDocuments = size;
                // Example: 2 views advance the bottom bar by 0.5 each.
                double documentWeight = 1.0 / numberOfDocuments;

                this.RaiseBottomProgressUpdatedEvent(documentCounter);
                this.CancelToken.ThrowIfCancellationRequested();
                foreach (StudioRemoteView view in container.GetViewsFor(document))
                {
                    this.CancelToken.ThrowIfCancellationRequested();
                    bool results = documentBuilder.ApplyView(view);

                    if (!results)
                    {
                        throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.StrFormatCannotSave, document.FileName));
                    }
                    else
                    {
                        documentCounter += documentWeight;
                        this.RaiseBottomProgressUpdatedEvent(documentCounter);
                    }
                }
            }
            else
            {
                this.RaiseBottomProgressUpdatedEvent(1);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        private void SaveBuiltDocumentToTemp(IDocumentBuilder documentBuilder, string outPath)
        {
            this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrSavingDocumentX, Path.GetFileName(outPath));
            this.RaiseBottomProgressUpdatedEvent(0.0);

            this.CancelToken.ThrowIfCancellationRequested();
            // The document is saved with the configured user IDs. A false result stops
            // finalization.
            bool results = documentBuilder.SaveDocumentTo(outPath, this.finalizeSessionConfig.UserIDs);

            if (!results)
            {
                throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.StrFormatCannotSave, outPath));
            }

            this.RaiseBottomProgressUpdatedEvent(1.0);
            this.CancelToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Forwards download progress to the bottom bar and footnote. Setting Cancel from the token
        /// lets a running transfer stop when the user cancels.
        /// </summary>
        private void transferUpdated(object sender, TransferEventArgs e)
        {
            this.RaiseBottomProgressUpdatedEvent(e.Percent());
            this.RaiseFootNoteMessageUpdatedEvent(e.Message());
            e.Cancel = this.CancelToken.IsCancellationRequested;
        }

        #endregion Methods

        /// <summary>
        /// A container for all the Studio Remote Objects associated with a particular session.
        /// </summary>
        public class DocumentResourceContainer
        {
            #region Fields

            /// <summary>
            /// Each resource records its owner: markups and views map to their document, and
            /// resources map to their markup. Register uses Dictionary.Add, so registering the same
            /// item twice throws ArgumentException.
            /// </summary>
            private readonly HashSet<StudioRemoteDocument> documents;
            private readonly Dictionary<StudioRemoteMarkup, StudioRemoteDocument> markups;
            private readonly Dictionary<StudioRemoteMarkupResource, StudioRemoteMarkup> markupResources;
            private readonly Dictionary<StudioRemoteView, StudioRemoteDocument> views;
            private readonly Dictionary<StudioRemoteSequences, StudioRemoteDocument> sequences;

            #endregion Fields

            #region Constructors and Destructors

            public DocumentResourceContainer()
            {
                this.documents = new HashSet<StudioRemoteDocument>();
                this.markups = new Dictionary<StudioRemoteMarkup, StudioRemoteDocument>();
                this.markupResources = new Dictionary<StudioRemoteMarkupResource, StudioRemoteMarkup>();
                this.views = new Dictionary<StudioRemoteView, StudioRemoteDocument>();
                this.sequences = new Dictionary<StudioRemoteSequences, StudioRemoteDocument>();
            }

            #endregion Constructors and Destructors

            #region Public Methods

            public void Register(StudioRemoteDocument studioRemoteDocument)
            {
                this.documents.Add(studioRemoteDocument);
            }

            public void Register(StudioRemoteDocument studioRemoteDocument, StudioRemoteMarkup studioRemoteMarkup)
            {
                this.markups.Add(studioRemoteMarkup, studioRemoteDocument);
            }

            public void Register(StudioRemoteMarkup studioRemoteMarkup, StudioRemoteMarkupResource studioRemoteMarkupResource)
            {
                this.markupResources.Add(studioRemoteMarkupResource, studioRemoteMarkup);
            }

            public void Register(StudioRemoteDocument studioRemoteDocument, StudioRemoteView studioRemoteView)
            {
                this.views.Add(studioRemoteView, studioRemoteDocument);
            }

            public void Register(StudioRemoteDocument studioRemoteDocument, StudioRemoteSequences studioRemoteSequence)
            {
                this.sequences.Add(studioRemoteSequence, studioRemoteDocument);
            }

            #endregion Public Methods

            #region Fetching Api

            /// <summary>
            /// The getters return new lists, so a caller cannot change the container's contents
            /// through them.
            /// </summary>
            public IEnumerable<StudioRemoteDocument> GetDocuments()
            {
                return this.documents.ToList();
            }

            public IEnumerable<StudioRemoteMarkup> GetMarkups()
            {
                return this.markups.Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteMarkupResource> GetMarkupResources()
            {
                return this.markupResources.Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteSequences> GetSequences()
            {
                return this.sequences.Select(p => p.Key).ToList();
            }

            public IEnumerable<StudioRemoteView> GetViews()
            {
                return this.views.Select(p => p.Key).ToList();
            }

            /// <summary>
            /// This scans every markup and compares owners with ==, so the cost grows with the
            /// total markup count on each call.
            /// </summary>
            public IEnumerable<StudioRemoteMarkup> GetMarkupsFor(StudioRemoteDocument studioRemoteDocument)
            {
                return this.markups
                    .Where(p => p.Value == studioRemoteDocument)
                    .Select(p => p.Key)
                    .ToList();
            }

            public IEnumerable<StudioRemoteMarkupResource> GetMarkupResourcesFor(StudioRemoteMarkup studioRemoteMarkup)
            {
                return this.markupResources
                    .Where(p => p.Value == studioRemoteMarkup)
                    .Select(p => p.Key)
                    .ToList();
            }

            public IEnumerable<StudioRemoteView> GetViewsFor(StudioRemoteDocument studioRemoteDocument)
            {
                return this.views
                    .Where(p => p.Value == studioRemoteDocument)
                    .Select(p => p.Key)
                    .ToList();
            }

            public IEnumerable<StudioRemoteSequences> GetSequencesFor(StudioRemoteDocument studioRemoteDocument)
            {
                return this.sequences
                    .Where(p => p.Value == studioRemoteDocument)
                    .Select(p => p.Key)
                    .ToList();
            }

            #endregion Fetching Api
        }

        /// <summary>
        /// A comparer to ensure that we are only dealing with unique sesssion documents.
        /// </summary>
        private class SessionDocumentEqualityComparer : IEqualityComparer<ISessionDocument>
        {
            /// <summary>
            /// Two session documents are equal when their DocumentID matches. The hash is the ID
            /// itself, so it stays consistent with Equals.
            /// </summary>
            public bool Equals(ISessionDocument x, ISessionDocument y)
            {
                return x.DocumentID == y.DocumentID;
            }

            public int GetHashCode(ISessionDocument obj)
            {
                return obj.DocumentID;
            }
        }

        #region Utility Methods

        /// <summary>
        /// Adds a bit of validation to make sure we are not step on the world.
        /// </summary>
        private void VerifySessionActivityBeforeFinalization()
        {
            // The project check matters only when originals are overwritten. Saving to a folder
            // skips it.
            if (this.finalizeSessionConfig.SaveOption != SaveOption.SaveAndOverwrite)
            {
                return;
            }

            // Version 1.0 sessions skip the project check.
            if (this.session.Version == StudioServerVersions.Version1_0)
            {
                return;
            }

            var sessionProjectId = this.session.GetProjectID();
            if (!string.IsNullOrEmpty(sessionProjectId))
            {
                // Reactive Attempt no matter what.
                if (!this.studioClient.InProject)
                {
                    this.studioClient.JoinProject(sessionProjectId);
                }

                // If we are still not in the project, then throw the error.
                if (this.studioClient.InProject && !this.studioClient.ActivelyInProject(sessionProjectId))
                {
                    throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrPleaseJoinProjectXAndTryAgain, sessionProjectId));
                }
            }
        }
        
        /// <summary>
        /// Downloads (Almost) All Studio Remote Resources to Disk.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        private DocumentResourceContainer DownloadResources(double weight, ref double overallCurrent)
        {
            this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrGatheringInformationAboutYourSession);
            // This check runs before any download, so a project problem stops finalization before
            // any network work.
            this.VerifySessionActivityBeforeFinalization();

            // Search and Retrieve All of the Session Data, and load it
            // into Redline Core - Represented Locally by FileProperty.
            MirilixCollaborationResponse fileProperties = this.studioWebService.GetSessionDocumentsNew(this.session.SessionID);

            Dictionary<int, MirilixCollaborationResponse> markupProperties = new Dictionary<int, MirilixCollaborationResponse>();
            Dictionary<int, MirilixCollaborationResponse> markupResourceProperties = new Dictionary<int, MirilixCollaborationResponse>();
            Dictionary<int, MirilixCollaborationResponse> threeDViews = new Dictionary<int, MirilixCollaborationResponse>();
            Dictionary<int, MirilixCollaborationResponse> sequenceProperties = new Dictionary<int, MirilixCollaborationResponse>();

            this.CancelToken.ThrowIfCancellationRequested();
            double completedProgress = 0.0;

            double numberOfDocuments = fileProperties.FileProperties.Count();
            // The bottom bar is shared across documents. Example: 4 documents give 0.25 each,
            // split into four sub-parts of 0.0625.
            double documentWeight = 1.0 / numberOfDocuments;

            this.CancelToken.ThrowIfCancellationRequested();
            double topProgressStepWeight = fileProperties.FileProperties.Count();
            // The top bar gets an equal share per document. Example: a weight of 1/6 over 4
            // documents is about 0.0417 each.
            double topProgressStep = weight / topProgressStepWeight;

            this.CancelToken.ThrowIfCancellationRequested();
            foreach (var fileProperty in fileProperties.FileProperties)
            {
                this.CancelToken.ThrowIfCancellationRequested();

                const double NUM_TASKS = 4.0;
                double individualWeight = documentWeight / NUM_TASKS;

                var docMarkups = this.studioWebService.GetDocumentMarkupsNew(fileProperty.DocumentID);
                markupProperties.Add(fileProperty.DocumentID, docMarkups);

                completedProgress += individualWeight;
                this.RaiseBottomProgressUpdatedEvent(completedProgress);

                this.CancelToken.ThrowIfCancellationRequested();
                double markups = docMarkups.Markups.Count();                
                // This spreads one sub-part over the markups. With no markups the loop does not
                // run, so the value is never added.
                double markupStepWeight = individualWeight / markups;

                foreach (Mirilix.Studio.Data.ResponseObjects.Markup markup in docMarkups.Markups)
                {
                    this.CancelToken.ThrowIfCancellationRequested();
                    // Markup resources are fetched only for markups that report a resource size
                    // above zero.
                    if (markup.ResourceSize > 0)
                    {
                        var markupResource = this.studioWebService.GetMarkupResourcesNew(markup.MarkupID);
                        // Keyed by MarkupID. Dictionary.Add throws if two markups in the session
                        // share an ID.
                        markupResourceProperties.Add(markup.MarkupID, markupResource);
                    }

                    completedProgress += markupStepWeight;
                    this.RaiseBottomProgressUpdatedEvent(completedProgress);
                }

                // 3D views are fetched only for version 2.0 sessions. Other versions register no views.
                if (this.session.Version == StudioServerVersions.Version2_0)
                {
                    var views = this.studioWebService.GetDocument3DViews(this.session.SessionID, fileProperty.DocumentID);
                    threeDViews.Add(fileProperty.DocumentID, views);
                }

                completedProgress += individualWeight;
                this.RaiseBottomProgressUpdatedEvent(completedProgress);

                this.CancelToken.ThrowIfCancellationRequested();
                var retrievedSequences = this.studioWebService.GetDocumentSequencesNew(fileProperty.DocumentID);
                sequenceProperties.Add(fileProperty.DocumentID, retrievedSequences);

                completedProgress += individualWeight;
                this.RaiseBottomProgressUpdatedEvent(completedProgress);

                overallCurrent += topProgressStep;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
                
                this.CancelToken.ThrowIfCancellationRequested();
            }

            this.CancelToken.ThrowIfCancellationRequested();

            // Load all the documents.
            DocumentResourceContainer container = new DocumentResourceContainer();
            // The factory is tied to finalDocs, and those documents are closed in Task's finally
            // block.
            StudioRemoteFactory factory = new StudioRemoteFactory(this.finalDocs, this.session);
            foreach (var fileProperty in fileProperties.FileProperties)
            {
                this.CancelToken.ThrowIfCancellationRequested();

                var document = factory.CreateDocument(fileProperty);
                container.Register(document);

                // Next Set up all the Remote Documents associated with those assets
                if (markupProperties.ContainsKey(fileProperty.DocumentID))
                {
                    var markup = markupProperties[fileProperty.DocumentID];
                    foreach (Mirilix.Studio.Data.ResponseObjects.Markup remoteMarkup in markup.Markups)
                    {
                        this.CancelToken.ThrowIfCancellationRequested();

                        var studioRemoteMarkup = factory.CreateMarkup(fileProperty.DocumentID, remoteMarkup);
                        container.Register(document, studioRemoteMarkup);

                        // And Now the Markup Resources
                        if (markupResourceProperties.ContainsKey(remoteMarkup.MarkupID))
                        {
                            var markupResources = markupResourceProperties[remoteMarkup.MarkupID];

                            foreach (Mirilix.Studio.Data.ResponseObjects.MarkupResource markupResource in markupResources.MarkupResources)
                            {
                                this.CancelToken.ThrowIfCancellationRequested();

                                var rsp = factory.CreateMarkupResource(fileProperty.DocumentID, remoteMarkup.MarkupID, markupResource);
                                container.Register(studioRemoteMarkup, rsp);
                            }
                        }
                    }
                }
                
                // Finally Retrieve Sequences
                if (sequenceProperties.ContainsKey(fileProperty.DocumentID))
                {
                    var sequences = sequenceProperties[fileProperty.DocumentID];

                    foreach (Mirilix.Studio.Data.ResponseObjects.Sequence sequenceProperty in sequences.Sequences)
                    {
                        this.CancelToken.ThrowIfCancellationRequested();

                        StudioRemoteSequences seq = factory.CreateSequence(sequenceProperty);
                        container.Register(document, seq);
                    }
                }

                // And Retrieve 3D Views
                if (threeDViews.ContainsKey(fileProperty.DocumentID))
                {
                    var views = threeDViews[fileProperty.DocumentID];
                    foreach (Mirilix.Studio.Data.ResponseObjects.Annotation3DView viewProperty in views.Annotation3DViews)
                    {
                        this.CancelToken.ThrowIfCancellationRequested();

                        StudioRemoteView studioView = factory.CreateView(viewProperty);
                        container.Register(document, studioView);
                    }
                }
            }
            return container;
        }

        /// <summary>
        /// Downloads the Studio Remote Resources to be copied in the next step.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        private void DownloadRequiredFiles(DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            // Four equal parts: documents, markups, markup resources and 3D views, each weight/4.
            const int NUM_TASKS = 4;
            double numTasks = NUM_TASKS;
            double step = weight / numTasks;

            // Download PDF Documents
            this.CancelToken.ThrowIfCancellationRequested();
            var studioRemoteDownloadDocument = new StudioRemoteDownloadService(session, studioWebService);
            this.DownloadRequiredDocuments(studioRemoteDownloadDocument, container, step, ref overallCurrent);
            // The footnote shows transfer messages and is cleared after each download group.
            this.RaiseFootNoteMessageUpdatedEvent(string.Empty); // reset text
            this.CancelToken.ThrowIfCancellationRequested();

            // Download Markup Documents
            this.DownloadRequiredMarkups(studioRemoteDownloadDocument, container, step, ref overallCurrent);
            this.RaiseFootNoteMessageUpdatedEvent(string.Empty);
            this.CancelToken.ThrowIfCancellationRequested();

            // Download MarkupResource Documents
            this.DownloadRequiredMarkupResources(studioRemoteDownloadDocument, container, step, ref overallCurrent);
            this.RaiseFootNoteMessageUpdatedEvent(string.Empty);
            this.CancelToken.ThrowIfCancellationRequested();

            // Download 3D Views
            this.DownloadRequired3DViews(studioRemoteDownloadDocument, container, step, ref overallCurrent);
            this.RaiseFootNoteMessageUpdatedEvent(string.Empty);

            this.CancelToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Download the Documents from Studio.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        /// <param name="container">The session resources to download.</param>
        /// <param name="transfer">The download service.</param>
        private void DownloadRequiredDocuments(IStudioRemoteDownloadService transfer, DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            int numberOfDocuments = container.GetDocuments().Count();
            if (numberOfDocuments > 0)
            {
                double numberOfFiles = numberOfDocuments;
                double numFilesStep = weight / numberOfFiles;

                this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingDocuments);

                this.CancelToken.ThrowIfCancellationRequested();
                foreach (StudioRemoteDocument document in container.GetDocuments())
                {
                    this.CancelToken.ThrowIfCancellationRequested();

                    this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingDot3X, document.FileName);
                    this.RaiseBottomProgressUpdatedEvent(0.0);

                    // Files that already verify locally are not downloaded again. A file is
                    // accepted only if it verifies after downloading.
                    if (!transfer.Verify(document))
                    {
                        var dlDocPath = transfer.GetDownloadPathFor(document);

                        var downloadDocument = transfer.Download(document);
                        // The handler is attached before Download so progress and cancellation
                        // apply to this transfer.
                        downloadDocument.DownloadProgressEvent += this.transferUpdated;

                        downloadDocument.Download(dlDocPath);

                        // Verify that the transfer happened correctly
                        if (!transfer.Verify(document))
                        {
                            throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyThatXYDownloadedCorrectly, document.FileName, document.DocumentID));
                        }
                    }

                    overallCurrent += numFilesStep;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);

                    this.CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Download the Markups from Studio.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        private void DownloadRequiredMarkups(IStudioRemoteDownloadService transfer, DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            int numberOfMarkups = container.GetMarkups().Count();
            if (numberOfMarkups > 0)
            {
                double numMarkups = numberOfMarkups;
                double numMarkupStep = weight / numMarkups;

                this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingMarkupsDot3X);

                double remoteDocsCounter = 0;
                double numberOfRemoteDocs = numberOfMarkups;
                // The bottom bar covers all markups together. Example: 8 markups add 0.125 each.
                double remoteDocWeight = 1.0 / numberOfRemoteDocs;

                this.CancelToken.ThrowIfCancellationRequested();
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingXSessionMarkups, numberOfMarkups);
                foreach (StudioRemoteMarkup markup in container.GetMarkups())
                {
                    this.CancelToken.ThrowIfCancellationRequested();

                    if (!transfer.Verify(markup))
                    {
                        var dlPath = transfer.GetDownloadPathFor(markup);
                        var downloadRemote = transfer.Download(markup);

                        // No event on this one because its going to be too many updates.
                        downloadRemote.Download(dlPath);

                        // Verify that the transfer happened correctly
                        if (!transfer.Verify(markup))
                        {
                            throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyThatMarkupXDownloadedCorrectly, markup.MarkupID));
                        }
                    }

                    remoteDocsCounter += remoteDocWeight;
                    this.RaiseBottomProgressUpdatedEvent(remoteDocsCounter);

                    overallCurrent += numMarkupStep;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                    this.CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Download the Markup resources from Studio.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        private void DownloadRequiredMarkupResources(IStudioRemoteDownloadService transfer, DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            int numberOfMarkupResources = container.GetMarkupResources().Count();
            if (numberOfMarkupResources > 0)
            {
                double numMarkupResources = container.GetMarkupResources().Count();
                double numMarkupResourcesStep = weight / numMarkupResources;

                this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingMarkupResources);
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingXMarkupResources, numberOfMarkupResources);

                this.CancelToken.ThrowIfCancellationRequested();
                foreach (StudioRemoteMarkupResource resource in container.GetMarkupResources())
                {
                    this.CancelToken.ThrowIfCancellationRequested();

                    // Each resource restarts the bottom bar, which transferUpdated then fills for
                    // that file.
                    this.RaiseBottomProgressUpdatedEvent(0.0);

                    if (!transfer.Verify(resource))
                    {
                        var dlPath = transfer.GetDownloadPathFor(resource);
                        var downloadRemote = transfer.Download(resource);

                        // Update The Sub Task from Transfer event
                        downloadRemote.DownloadProgressEvent += this.transferUpdated;

                        downloadRemote.Download(dlPath);

                        // Verify that the transfer happened correctly
                        if (!transfer.Verify(resource))
                        {
                            throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly, resource.ResourceID));
                        }
                    }

                    overallCurrent += numMarkupResourcesStep;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                    this.CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Download the Required 3D Documents/Resources from Studio.
        /// </summary>
        /// <param name="overallCurrent">The current progress of the overall finalization operation.</param>
        /// <param name="weight">The weight of this particular operation relative to the total progress.</param>
        private void DownloadRequired3DViews(IStudioRemoteDownloadService transfer, DocumentResourceContainer container, double weight, ref double overallCurrent)
        {
            int numberOf3DViews = container.GetViews().Count();
            if (numberOf3DViews > 0)
            {
                double num3DViews = numberOf3DViews;
                double num3DViewsStep = weight / num3DViews;

                this.RaiseTopMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingViews);

                double documentCounter = 0;
                double numberOfDocuments = numberOf3DViews;
                // Example: 4 views advance the bottom bar by 0.25 each.
                double documentWeight = 1.0 / numberOfDocuments;

                this.CancelToken.ThrowIfCancellationRequested();
                this.RaiseBottomMessageUpdatedEvent(Mirilix.Windows.Properties.Resources.StrDownloadingXViews, numberOf3DViews);
                foreach (StudioRemoteView view in container.GetViews())
                {
                    this.CancelToken.ThrowIfCancellationRequested();

                    if (!transfer.Verify(view))
                    {
                        var path = transfer.GetDownloadPathFor(view);
                        var downloadView = transfer.Download(view);
                        downloadView.Download(path);

                        // Verify that the transfer happened correctly
                        if (!transfer.Verify(view))
                        {
                            throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.StrFailedToVerifyThatViewXDownloadedCorrectly, view.ViewID));
                        }
                    }

                    // Update Counters
                    documentCounter += documentWeight;
                    this.RaiseBottomProgressUpdatedEvent(documentCounter);

                    overallCurrent += num3DViewsStep;
                    this.RaiseTopProgressUpdatedEvent(overallCurrent);
                    this.CancelToken.ThrowIfCancellationRequested();
                }
            }
            else
            {
                overallCurrent += weight;
                this.RaiseTopProgressUpdatedEvent(overallCurrent);
                this.CancelToken.ThrowIfCancellationRequested();
            }
        }

        #endregion Utility Methods
    }
}
