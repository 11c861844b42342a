using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    /// <summary>
    ///     Task that upload a set of given files to a specified <see cref="IStudioProjectFolder" />
    /// </summary>
    public class UploadProjectFilesModel : AbstractDualProgressTask
    {
        /// <summary>
        /// Collects only the files actually added. Skipped files with an unchanged CRC are not
        /// included.
        /// </summary>
        private readonly List<IStudioProjectFile> mNewProjectFiles;
        private ISpecification<string> mFileNameIsTooLongWorkspaceConstraint;
        private IProjectContext mProjectContext;
        private IEnumerable<string> mFilePaths;
        private IStudioProjectFolder mRootFolder;
        private CancellationToken mCancelToken;

        /// <summary>
        ///     Constructs a new <see cref="UploadProjectFilesModel" /> instance
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance, containing <paramref name="pRootFolder" />
        /// </param>
        /// 
        /// <param name="pRootFolder">
        ///     The <see cref="IStudioProjectFolder" /> to store the files from <paramref name="pFilePaths" /> in
        /// </param>
        /// 
        /// <param name="pFilePaths">The paths pointing to the local files to store in <paramref name="pRootFolder" /></param>
        public UploadProjectFilesModel(IProjectContext pProjectContext, IStudioProjectFolder pRootFolder, IEnumerable<string> pFilePaths)
        {
            ProjectContext = pProjectContext;
            RootFolder = pRootFolder;
            FilePaths = pFilePaths;
            mNewProjectFiles = new List<IStudioProjectFile>();
        }

        /// <summary>
        ///     Constructs a new <see cref="UploadProjectFilesModel" /> instance
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance, containing <paramref name="pRootFolder" />
        /// </param>
        /// 
        /// <param name="pRootFolder">
        ///     The <see cref="IStudioProjectFolder" /> to store the file from <paramref name="pFilePath" /> in
        /// </param>
        /// 
        /// <param name="pFilePath">The path pointing to the local file to store in <paramref name="pRootFolder" /></param>
        public UploadProjectFilesModel(IProjectContext pProjectContext, IStudioProjectFolder pRootFolder, string pFilePath)
        {
            ProjectContext = pProjectContext;
            RootFolder = pRootFolder;
            // The single-path form is wrapped in a list, so both constructors share the same
            // upload path.
            FilePaths = new List<string>() { pFilePath };
            mNewProjectFiles = new List<IStudioProjectFile>();
        }

        /// <summary>
        ///     The <see cref="IProjectContext" /> instance to use
        /// </summary>
        protected IProjectContext ProjectContext
        {
            get { return mProjectContext; }
            private set { mProjectContext = value; }
        }

        /// <summary>
        ///     The paths pointing to the local files to store inside the <see cref="IStudioProjectFolder" /> represented by
        ///     <see cref="RootFolder" />
        /// </summary>
        protected IEnumerable<string> FilePaths
        {
            get { return mFilePaths; }
            private set { mFilePaths = value; }
        }

        /// <summary>
        ///     The <see cref="IStudioProjectFolder" /> to store <see cref="FilePaths" /> inside
        /// </summary>
        protected IStudioProjectFolder RootFolder
        {
            get { return mRootFolder; }
            private set { mRootFolder = value; }
        }

        /// <summary>
        ///     The new <see cref="IStudioProjectFile" />s that was created during this task
        /// </summary>
        public IEnumerable<IStudioProjectFile> NewProjectFiles
        {
            // A copy is returned, so callers cannot change the internal list.
            get { return mNewProjectFiles.ToList(); }
        }

        /// <summary>
        ///     Title of a cancellation dialog that would be shown if there is an attempt to cancel the action
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        /// <summary>
        ///     Question to be shown via a cancellation dialog when there is an attempt to cancel the action
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        /// <summary>
        ///     Cancellation Token to be used to stop the task
        /// </summary>
        private CancellationToken CancelToken
        {
            get { return mCancelToken; }
            set { mCancelToken = value; }
        }
        
        /// <summary>
        ///     Workspace constraint ensuring a file name is not too long
        /// </summary>
        /// 
        /// <exception cref="InvalidOperationException">Thrown if attempting to set to null or after having gotten the value</exception>
        public ISpecification<string> NameLengthSpec
        {
            get
            {
                if (mFileNameIsTooLongWorkspaceConstraint == null)
                {
                    // The first read fixes the default specification. Set a custom one before Task
                    // runs.
                    mFileNameIsTooLongWorkspaceConstraint = new ProjectItemNameLengthSpecification();
                }
                return mFileNameIsTooLongWorkspaceConstraint;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (mFileNameIsTooLongWorkspaceConstraint != null)
                {
                    throw new InvalidOperationException();
                }
                mFileNameIsTooLongWorkspaceConstraint = value;
            }
        }

        /// <summary>
        ///     Performs the upload
        /// </summary>
        /// 
        /// <param name="cancelToken">Token that can be used to cancel the task</param>
        /// <exception cref="System.OperationCanceledException">
        ///     The <paramref name="cancelToken" /> was canceled.
        /// </exception>
        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            // The handler is attached only while the upload runs.
            ProjectContext.UploadProgressEvent += UploadProgressEvent;
            try
            {
                uploadFiles();
            }
            finally
            {
                ProjectContext.UploadProgressEvent -= UploadProgressEvent;
            }
        }

        /// <summary>
        ///     Uploads the paths in <see cref="FilePaths" /> and stores them inside the <see cref="IStudioProjectFolder" />
        ///     represented by <see cref="RootFolder" />
        /// </summary>
        private void uploadFiles()
        {
            CancelToken.ThrowIfCancellationRequested();

            RaiseTopMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, RootFolder.Name));
            // The folder is refreshed first, so the name lookups and CRC comparisons below see the
            // current server contents.
            ProjectContext.RefreshFolderContents(RootFolder, true, false);

            // With zero paths the loop is skipped and the final progress is 0 / 0, which gives
            // NaN.
            int paths = FilePaths.Count();
            int pathIndex = 0;
            for (pathIndex = 0; pathIndex < paths; ++pathIndex)
            {
                // Reports progress before each file. For example, with 4 paths it reports 0, 0.25,
                // 0.5 and 0.75, then 1 after the loop.
                RaiseTopProgressUpdatedEvent((double)pathIndex / paths);

                string filename = Path.GetFileName(FilePaths.ElementAt(pathIndex));
                // Re-read for every path, so a file added earlier in this loop is seen by later
                // paths.
                List<IStudioProjectFile> projectFiles = ProjectContext.GetFirstLevelOf(RootFolder.ID).OfType<IStudioProjectFile>().ToList();
                IStudioProjectFile file = projectFiles.Find(p => p.Name == filename);
                if (file != null)
                {
                    RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrVerifyingDot3X, filename));
                    int localCRC = CRC32.CalculateCRC(FilePaths.ElementAt(pathIndex));
                    // A matching CRC means the content is unchanged, so the file is skipped
                    // without uploading. This step does not check cancellation.
                    if (file.CRC == localCRC)
                    {
                        continue;
                    }
                }

                // Get a non-conflicting filename within the destination folder.
                filename = ProjectContext.GetUniqueFileName(RootFolder.ID, filename);
                // Checked against the unique name, which may be longer than the original. A name
                // that is too long aborts the whole remaining batch.
                if (!NameLengthSpec.IsSpecifiedBy(filename))
                {
                    throw new NotSupportedException(string.Format(Resources.ErrStrTheNameXIsTooLongPleaseTryAShorterName, filename));
                }

                RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrUploadingXDot3X, filename));
                IStudioProjectFile projectFile = ProjectContext.AddFileToFolder(FilePaths.ElementAt(pathIndex), filename, RootFolder);
                // Null results are dropped, so NewProjectFiles may have fewer entries than were
                // uploaded.
                if (projectFile != null)
                {
                    mNewProjectFiles.Add(projectFile);
                }
                // Cancellation is checked after each upload. Files uploaded earlier stay on the
                // server.
                CancelToken.ThrowIfCancellationRequested();
            }
            RaiseTopProgressUpdatedEvent((double)pathIndex / paths);
        }

        /// <summary>
        ///     Event handler for the upload progress event
        /// </summary>
        /// 
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The TransferEventArgs filled with information about the current upload progress</param>
        protected void UploadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            e.Cancel = CancelToken.IsCancellationRequested;
        }
    }
}
