/*
 * Uploads a set of local files into one project folder, with a task bar for files and an operation
 * bar for bytes. The upload handler is attached at construction. Task refreshes the target folder,
 * then works through the paths one by one. If a file with the same name already exists in the
 * folder and has a matching CRC, that path is skipped. Otherwise the name is made unique and
 * checked against the name-length specification, and the file is added to the folder. Each
 * non-null added file is collected for NewProjectFiles.
 */
#region Imports

using Mirilix.Studio.Client.Cache;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.IO;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Specifications.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;

#endregion

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task is actually a member, this violation is false positive")]
    public class UploadProjectFilesModel : AbstractDualProgressTask
    {
        /// <summary>
        /// Collects only the files that AddFileToFolder returned as non-null. Skipped and failed
        /// paths do not appear here.
        /// </summary>
        private readonly List<IProjectFile> _newProjectFiles; 
        private ISpecification<string> _nameLengthSpec;
        private IProjectContext _projectContext;
        private IEnumerable<string> _filePaths;
        private IProjectFolder _rootFolder;
        private CancellationToken _cancelToken;

        public UploadProjectFilesModel(IProjectContext pProjectContext, IProjectFolder pRootFolder, IEnumerable<string> pFilePaths)
        {
            ProjectContext = pProjectContext;
            RootFolder = pRootFolder;
            FilePaths = pFilePaths;
            _newProjectFiles = new List<IProjectFile>();

            // Subscribing in the constructor means the handler is already attached before Task
            // sets CancelToken. Reports that arrive earlier read the default token, which is never
            // cancelled.
            ProjectContext.UploadProgressEvent += UploadEventHandler;
        }

        public UploadProjectFilesModel(IProjectContext pProjectContext, IProjectFolder pRootFolder, string pFilePath)
        {
            ProjectContext = pProjectContext;
            RootFolder = pRootFolder;
            FilePaths = new List<string> { pFilePath };
            _newProjectFiles = new List<IProjectFile>();

            ProjectContext.UploadProgressEvent += UploadEventHandler;
        }

        #region Dependencies

        protected IProjectContext ProjectContext
        {
            get { return _projectContext; }
            private set { _projectContext = value; }
        }

        protected IEnumerable<string> FilePaths
        {
            get { return _filePaths; }
            private set { _filePaths = value; }
        }

        protected IProjectFolder RootFolder
        {
            get { return _rootFolder; }
            private set { _rootFolder = value; }
        }

        /// <summary>
        /// Returns a fresh list, so callers cannot modify the internal collection through this
        /// property.
        /// </summary>
        public IEnumerable<IProjectFile> NewProjectFiles
        {
            get { return _newProjectFiles.ToList(); }
        }

        #endregion

        #region AbstractModel<IStudioProgressPanel> Implementation

        public override string CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        #endregion

        #region Specifications

        /// <summary>
        /// Lazily creates a ProjectItemNameLengthSpecification. An injected spec must be non-null
        /// and set before the first read; otherwise the setter throws InvalidOperationException.
        /// </summary>
        public ISpecification<string> NameLengthSpec
        {
            get
            {
                if (_nameLengthSpec == null)
                {
                    _nameLengthSpec = new ProjectItemNameLengthSpecification();
                }
                return _nameLengthSpec;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (_nameLengthSpec != null)
                {
                    throw new InvalidOperationException();
                }

                _nameLengthSpec = value;
            }
        }

        #endregion

        #region AbstractBusyTask<StudioProgressPanelModel> Implementation

        private CancellationToken CancelToken
        {
            get { return _cancelToken; }
            set { _cancelToken = value; }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;

            UploadFilesFromEnumerable();
        }

        #endregion

        private void UploadFilesFromEnumerable()
        {
            CancelToken.ThrowIfCancellationRequested();

            RaiseTaskMessageUpdatedEvent(String.Format(Resources.StrUpdatingDot3X, RootFolder.Name));
            // Refreshes only the target folder, before the first-level listing below is read.
            ProjectContext.RefreshFolderContents(RootFolder, true, false);

            // Compute number of files to be uploaded
            var max = FilePaths.Count();

            // Upload them one-by-one
            int i;
            for (i = 0; i < max; i++)
            {
                // Reports progress before each file. With 4 paths the values are 0, 0.25, 0.5 and
                // 0.75, and the final report after the loop gives 1.
                RaiseTaskProgressUpdatedEvent(i / (double) max);

                // ElementAt is called again on each use, so FilePaths is indexed by position
                // several times per iteration.
                var filename = Path.GetFileName(FilePaths.ElementAt(i));
                // The folder's first-level files are re-read every iteration, so files added
                // earlier in this run count as existing for later paths.
                var firstLevelMaps = ProjectContext.GetFirstLevelOf(RootFolder.ID).OfType<IProjectFile>().ToList();
                // Name matching uses ordinal string equality on the file name only, without the
                // local directory.
                var existingFile = firstLevelMaps.Find(delegate(IProjectFile p)
                {
                    return p.Name == filename;
                });

                if (existingFile != null)
                {
                    RaiseOperationMessageUpdatedEvent(String.Format(Resources.StrVerifyingDot3X, filename));

                    // Reads the local file to compute its CRC, which is compared with the CRC
                    // stored for the existing project file.
                    var intCRC = CRC32.CalculateCRC(FilePaths.ElementAt(i));
                    if (existingFile.CRC == intCRC)
                    {
                        // An unchanged file is skipped. Its progress was already reported at the
                        // top of the loop, and the cancellation check at the bottom of the loop is
                        // not reached for it.
                        continue;
                    }
                }

                // Reached both for new names and for existing files whose CRC differs. In both
                // cases the upload goes under the name GetUniqueFileName returns, not over the
                // existing file.
                filename = ProjectContext.GetUniqueFileName(RootFolder.ID, filename);

                // The length check is applied to the final unique name. A failure throws
                // NotSupportedException, which ends the whole batch, and files uploaded before it
                // stay in NewProjectFiles.
                if (!NameLengthSpec.IsSpecifiedBy(filename))
                {
                    throw new NotSupportedException(String.Format(Resources.ErrStrTheNameXIsTooLongPleaseTryAShorterName, filename));
                }

                RaiseOperationMessageUpdatedEvent(String.Format(Resources.StrUploadingDot3X, filename));

                // Upload the file
                var newItem = ProjectContext.AddFileToFolder(FilePaths.ElementAt(i), filename, RootFolder);

                // This is needed because if the checkin fails, AddFileToFolder returns null
                if (newItem != null)
                {
                    // A null result is not recorded, and the loop moves on to the next path.
                    _newProjectFiles.Add(newItem);
                }

                // Cancellation is checked after each upload, so a file already uploaded is kept
                // when a cancel request stops the loop.
                CancelToken.ThrowIfCancellationRequested();
            }

            // After the loop, i equals max, so this reports 1 when there were files to upload.
            RaiseTaskProgressUpdatedEvent(i / (double) max);
        }

        #region File Upload Handlers

        /// <summary>
        /// Converts uploaded byte counts into an operation fraction and an "X of Y" note, treating
        /// a zero total as 1. It then passes the cancellation state back through the event args.
        /// </summary>
        protected void UploadEventHandler(UploadEventArgs pArgs)
        {
            var progress = (double)pArgs.TotalBytesUploaded / Math.Max(1, pArgs.TotalBytesToUpload);
            var note = String.Format(Resources.StrXOfY, pArgs.TotalBytesUploaded.ToByteString(),pArgs.TotalBytesToUpload.ToByteString());

            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);
            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion
    }
}
