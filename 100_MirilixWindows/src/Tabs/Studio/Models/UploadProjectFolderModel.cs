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
    /// Model class for uploading folder to existing project folder
    /// </summary>
    public class UploadProjectFolderModel : AbstractDualProgressTask
    {
        /// <summary>
        /// File names that are never uploaded
        /// </summary>
        private static readonly HashSet<string> ExcludedRepositoryFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "thumbs.db",
            "desktop.ini",
            ".ds_store"
        };

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pProjectContext">project context of the target folder</param>
        /// <param name="pFileSystemRootFolderPath">root folder to upload from</param>
        /// <param name="pExistingFolder">existing target folder</param>
        public UploadProjectFolderModel(IProjectContext pProjectContext, String pFileSystemRootFolderPath, IStudioProjectFolder pExistingFolder)
        {
            // The handler is attached here, so every upload made through this context reports to
            // the bottom bar and the footnote.
            ProjectContext = pProjectContext;
            FileSystemRootFolderPath = pFileSystemRootFolderPath;
            ExistingFolder = pExistingFolder;
            ProjectContext.UploadProgressEvent += UploadProgressEvent;
        }

        /// <summary>
        /// Gets or sets the project context
        /// </summary>
        protected IProjectContext ProjectContext { get; private set; }

        /// <summary>
        /// Gets or sets the file system root folder path.
        /// </summary>
        protected String FileSystemRootFolderPath { get; private set; }

        /// <summary>
        /// Gets or sets the existing folder.
        /// </summary>
        protected IStudioProjectFolder ExistingFolder { get; private set; }

        /// <summary>
        /// Cancel task title
        /// </summary>
        public override string CancelTitle => Resources.StrCancelUpload;

        /// <summary>
        /// Cancel task question
        /// </summary>
        public override string CancelQuestion => Resources.StrAreYouSureYouWantToCancelUploading;

        /// <summary>
        /// Cancelation token
        /// </summary>
        private CancellationToken _cancelToken;

        /// <summary>
        /// Spec used to check whether an item name length is acceptable.
        /// </summary>
        public ISpecification<string> NameLengthSpec
        {
            // The default spec is created on first read. Once read or set, it can no longer be
            // replaced.
            get { return _nameLengthSpec ?? (_nameLengthSpec = new ProjectItemNameLengthSpecification()); }
            set
            {
                // The setter allows only a single non-null assignment made before the getter has
                // run. Any other assignment throws.
                if (value == null) { throw new InvalidOperationException(); }
                if (_nameLengthSpec != null) { throw new InvalidOperationException(); }

                _nameLengthSpec = value;
            }
        }

        private ISpecification<string> _nameLengthSpec;

        /// <summary>
        /// Task runs on worker thread to do long running upload task with project context
        /// </summary>
        /// <param name="cancelToken">Cancel Token</param>
        protected override void Task(CancellationToken cancelToken)
        {
            _cancelToken = cancelToken;

            // Check to see if there's already a folder with the same name as the sys folder
            var rootFolderName = System.IO.Path.GetFileName(FileSystemRootFolderPath);
            var existingFolders = ProjectContext.GetFirstLevelOf(ExistingFolder.ID).OfType<IStudioProjectFolder>().ToList();
            // Folder names match regardless of case, so "Docs" on disk updates an existing "docs"
            // folder instead of creating a second one.
            var targetFolder = existingFolders.FirstOrDefault(p => p.Name.ToLower() == rootFolderName.ToLower());
            if (targetFolder != null)
            {
                // Folder already exists, we are updating it
                UploadCopyFolder(FileSystemRootFolderPath, targetFolder, 0, 1.0);
            }
            else
            {
                // Refresh the project contents so we know that folder doesnt exist
                ProjectContext.RefreshFolderContents(ExistingFolder, true, false);

                // Try to find the target folder again
                targetFolder = existingFolders.FirstOrDefault(p => p.Name.ToLower() == rootFolderName.ToLower());
                if (targetFolder == null)
                {
                    RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrCreatingDot3X, rootFolderName));
                    RaiseBottomProgressUpdatedEvent(0);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);

                    // create the folder if it doesnt exist
                    targetFolder = ProjectContext.AddFolderToFolder(rootFolderName, ExistingFolder);

                    // Both branches upload into a folder that now exists, using the full 0 to 1
                    // progress range.
                    RaiseBottomProgressUpdatedEvent(1);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);
                }

                // upload
                UploadCopyFolder(FileSystemRootFolderPath, targetFolder, 0, 1.0);
            }
        }

        /// <summary>
        /// Recursively upload copy of folder
        /// </summary>
        /// <param name="sourceFolder">Source folder path</param>
        /// <param name="targetFolder">target folder in Mirilix Studio</param>
        /// <param name="previousProgress">previous progress indicator value</param>
        /// <param name="percentageOfClassProgress">The percentage that this class will progress</param>
        private void UploadCopyFolder(string sourceFolder, IStudioProjectFolder targetFolder, double previousProgress, double percentageOfClassProgress)
        {
            // Cancellation is checked before the disk and server are read for each folder.
            _cancelToken.ThrowIfCancellationRequested();

            // get the directories on the sys file direcotry
            var sourceSystemDirectories = System.IO.Directory.GetDirectories(sourceFolder, "*", SearchOption.TopDirectoryOnly);

            // get the files on the sys file direcotry
            var sourceSystemFiles = System.IO.Directory.GetFiles(sourceFolder, "*.*", SearchOption.TopDirectoryOnly);

            // Count the directories
            var totalItems = sourceSystemDirectories.Count() + (sourceSystemFiles.Any() ? 1 : 0);

            // count the number of files on the current directory
            var totalFiles = sourceSystemFiles.Count();

            // The folder's share is split among subfolders plus one slot for all files. For
            // example, 2 subfolders with files in a 0.5 share give about 0.167 each, and 4 files
            // in that slot give about 0.042 each.
            var percenageToCompletePerItem = percentageOfClassProgress/totalItems;
            var percenageToCompletePerFile = percenageToCompletePerItem/totalFiles;

            // refresh the target folder
            ProjectContext.RefreshFolderContents(targetFolder, true, false);

            // update the client message
            var currentProgress = previousProgress;
            RaiseTopMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, targetFolder.Name));
            RaiseTopProgressUpdatedEvent(currentProgress);

            // Iterate thru the sys file directories
            foreach (var sourceSystemDirectory in sourceSystemDirectories)
            {
                _cancelToken.ThrowIfCancellationRequested();

                // get the folder name
                var folderName = System.IO.Path.GetFileName(sourceSystemDirectory);

                // update the target folder
                if (ProjectContext.HasFolderWithName(targetFolder.ID, folderName))
                {
                    // Get the sub target folder
                    var subTargetFolders = ProjectContext.GetFirstLevelOf(targetFolder.ID).OfType<IStudioProjectFolder>().ToList();
                    // The match ignores case, like HasFolderWithName above, so the existing folder
                    // is reused.
                    var subTargetFolder = subTargetFolders.Find(p => p.Name.ToLower() == folderName.ToLower());

                    // client updates
                    RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, subTargetFolder.Name));
                    RaiseBottomProgressUpdatedEvent(0);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);
                    // Existing folders need no server work, so the bottom bar jumps straight from
                    // 0 to 1.
                    RaiseBottomProgressUpdatedEvent(1);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);

                    // recursion of update the sub folder directories
                    UploadCopyFolder(sourceSystemDirectory, subTargetFolder, currentProgress, percenageToCompletePerItem);
                    // The parent advances by the whole item share after recursion, whatever the
                    // child reported.
                    currentProgress += percenageToCompletePerItem;
                }
                else
                {
                    // client updates
                    RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrCreatingDot3X, folderName));
                    RaiseBottomProgressUpdatedEvent(0);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);

                    // Create the new folder
                    var subTargetFolder = ProjectContext.AddFolderToFolder(folderName, targetFolder);

                    // client updates
                    RaiseBottomProgressUpdatedEvent(1);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);

                    // recursion of update the sub folder directories
                    UploadCopyFolder(sourceSystemDirectory, subTargetFolder, currentProgress, percenageToCompletePerItem);
                    currentProgress += percenageToCompletePerItem;
                }
            }

            // Update Progress
            RaiseTopMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, targetFolder.Name));
            RaiseTopProgressUpdatedEvent(currentProgress);

            // Iterate thru the sys file directory files
            foreach (var sourceSystemFile in sourceSystemFiles)
            {
                _cancelToken.ThrowIfCancellationRequested();

                var filename = System.IO.Path.GetFileName(sourceSystemFile);

                // Upload all files except thumbs.db files or configuration
                if (!IsExcludedRepositoryFile(filename))
                {
                    // check if there is already a folder on the folder list
                    var targetFolders = ProjectContext.GetFirstLevelOf(targetFolder.ID).OfType<IStudioProjectFile>().ToList();
                    // File names match exactly here, including case, unlike the folder lookups.
                    var subTargetFolder = targetFolders.Find(p => p.Name == filename);

                    // check if the existing project folder solution list has the same file name
                    if (subTargetFolder != null)
                    {
                        RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrVerifyingDot3X, filename));
                        // The local file is read in full to compute its CRC, only when a file with
                        // the same name already exists.
                        var systemFileCRC32 = CRC32.CalculateCRC(sourceSystemFile);

                        // Don't upload the file if we know for sure the file hasn't changed
                        if (subTargetFolder.CRC == systemFileCRC32)
                        {
                            // An unchanged file is not uploaded, but still takes its progress
                            // step.
                            currentProgress += percenageToCompletePerFile;
                            RaiseTopProgressUpdatedEvent(currentProgress);
                            continue;
                        }
                    }

                    // Get a new file name if necessessary
                    filename = ProjectContext.GetUniqueFileName(targetFolder.ID, filename);

                    // The length is checked on the final unique name, because making the name
                    // unique can lengthen it.
                    if (!NameLengthSpec.IsSpecifiedBy(filename))
                    {
                        throw new NotSupportedException(string.Format(Resources.ErrStrTheNameXIsTooLongPleaseTryAShorterName, filename));
                    }

                    // Client updates
                    RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrUploadingXDot3X, filename));
                    RaiseBottomProgressUpdatedEvent(0);
                    RaiseFootNoteMessageUpdatedEvent(string.Empty);

                    // upload the file the project context
                    ProjectContext.AddFileToFolder(sourceSystemFile, filename, targetFolder);
                    // This check runs after the upload call, so a transfer cancelled through the
                    // progress event stops the loop right away.
                    _cancelToken.ThrowIfCancellationRequested();

                    currentProgress += percenageToCompletePerFile;
                    RaiseTopProgressUpdatedEvent(currentProgress);
                }
            }
        }

        /// <summary>
        /// This method handles the events raised by the project context
        /// so that we can keep the client updated of the upload progress.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event arguments</param>
        protected void UploadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());

            // Setting Cancel lets a running file transfer stop when the user cancels.
            e.Cancel = _cancelToken.IsCancellationRequested;
        }

        /// <summary>
        /// Checks whether a file name is one that is never uploaded
        /// </summary>
        /// <param name="fileName">file name to check</param>
        /// <returns>true if the file is excluded</returns>
        internal static bool IsExcludedRepositoryFile(string fileName)
        {
            // The set uses an ordinal comparison that ignores case. Only the bare file name is
            // matched, not the path.
            return ExcludedRepositoryFiles.Contains(fileName);
        }
    }
}
