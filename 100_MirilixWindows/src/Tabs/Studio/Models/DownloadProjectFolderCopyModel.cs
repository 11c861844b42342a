using System;
using System.Linq;
using System.Threading;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    /// <summary>
    /// Model used to copy a project folder from within Mirilix Studio
    /// to a folder on a local or networked file system recursively
    /// </summary>
    public class DownloadProjectFolderCopyModel : AbstractDualProgressTask
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="projectContext">project context of the target folder</param>
        /// <param name="targetFolder">source folder to copy (Mirilix Studio folder)</param>
        /// <param name="destionationFolder">destination (file system folder)</param>
        public DownloadProjectFolderCopyModel(IProjectContext projectContext, IStudioProjectFolder targetFolder, string destionationFolder)
        {
            ProjectContext = projectContext;
            TargetFolder = targetFolder;
            DestinationFolder = destionationFolder;
        }

        /// <summary>
        /// Cancelation token
        /// </summary>
        private CancellationToken _cancelToken;

        public override string CancelTitle => Resources.StrCancelDownload;

        public override string CancelQuestion => Resources.StrAreYouSureYouWantToCancelDownloading;

        protected IProjectContext ProjectContext { get; private set; }

        protected IStudioProjectFolder TargetFolder { get; private set; }

        protected string DestinationFolder { get; private set; }

        protected override void Task(CancellationToken cancelToken)
        {
            // This is kept in a field because the recursive copy and the progress event handler
            // both check it without taking it as a parameter.
            _cancelToken = cancelToken;

            // The handler is attached only while the copy runs, so transfer progress from the
            // project context feeds the bottom bar until the copy ends.
            ProjectContext.DownloadProgressEvent += ProjectContextDownloadProgressEvent;
            try
            {
                // run recursive copy starting at no progress over the full progress range
                DownloadCopyFolder(DestinationFolder, TargetFolder, 0.0, 1.0);
            }
            finally
            {
                ProjectContext.DownloadProgressEvent -= ProjectContextDownloadProgressEvent;
            }
        }

        /// <summary>
        /// Recursively download copy of project folder
        /// </summary>
        /// <param name="targetParentFolderPath">parent folder path for the target folder</param>
        /// <param name="targetFolder">target folder</param>
        /// <param name="previousProgress">previous progress indicator value</param>
        /// <param name="percentageOfClassProgress">percentage of class progress</param>
        private void DownloadCopyFolder(string targetParentFolderPath, IStudioProjectFolder targetFolder, double previousProgress, double percentageOfClassProgress)
        {
            // This is checked before each folder is refreshed, so a cancel stops the copy before
            // the next server call rather than only between files.
            _cancelToken.ThrowIfCancellationRequested();

            // refresh the target folder
            ProjectContext.RefreshFolderContents(targetFolder, true, false);

            // folder target path
            var path = CombineChildPath(targetParentFolderPath, targetFolder.Name);

            // make searching faster by caching first level items
            var firstLevelitems = ProjectContext.GetFirstLevelOf(targetFolder.ID);

            // get all the folders on the target folder
            var dataSourcesFolders = firstLevelitems.OfType<IStudioProjectFolder>();

            // get the files on the target folder
            var dataSourcesFiles = firstLevelitems.OfType<IStudioProjectFile>();

            // count all the files and folders
            var totalItems = dataSourcesFolders.Count() + (dataSourcesFiles.Any() ? 1 : 0);

            // count the files for precent completing calculations
            var totalFiles = dataSourcesFiles.Count();

            // The folder's share is split equally between each subfolder and one extra slot shared
            // by all files. For example, a 1.0 share with 3 subfolders and some files gives 0.25
            // per item.
            var percenageToCompletePerItem = percentageOfClassProgress/totalItems;
            // All files together fill one item slot. For example, 5 files in a 0.25 slot add 0.05
            // each.
            var percenageToCompletePerFile = percenageToCompletePerItem/totalFiles;

            var currentProgress = previousProgress;

            // update progress
            RaiseTopMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, targetFolder.Name));
            RaiseTopProgressUpdatedEvent(currentProgress);

            // create path directory for the source folder
            RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrCreatingDot3X, targetFolder.Name));
            RaiseBottomProgressUpdatedEvent(0);
            // The local directory must exist before recursing or downloading files into it.
            // Creating an existing directory is not an error.
            System.IO.Directory.CreateDirectory(path);
            RaiseBottomProgressUpdatedEvent(1);

            var dataSourceFolders = ProjectContext.GetFirstLevelOf(targetFolder.ID).OfType<IStudioProjectFolder>();

            foreach (var dataSourceFolder in dataSourceFolders)
            {
                _cancelToken.ThrowIfCancellationRequested();

                // create the sub directory
                DownloadCopyFolder(path, dataSourceFolder, currentProgress, percenageToCompletePerItem);
                // Progress advances by the full item share after the child returns, so the parent
                // stays correct whatever the child reported.
                currentProgress += percenageToCompletePerItem;
                RaiseTopProgressUpdatedEvent(currentProgress);
            }

            // update the progress
            RaiseTopMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, targetFolder.Name));
            RaiseTopProgressUpdatedEvent(currentProgress);

            // copy all the files
            var sourceDataSourceFiles = ProjectContext.GetFirstLevelOf(targetFolder.ID).OfType<IStudioProjectFile>();
            foreach (var dataSourceFile in sourceDataSourceFiles)
            {
                // stop if cancel to token canceled
                _cancelToken.ThrowIfCancellationRequested();

                // update message
                RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, dataSourceFile.Name));

                var filename = CombineChildPath(path, dataSourceFile.Name);

                // check to see if the file needs to be downloaded
                if (dataSourceFile.DownloadRequired(filename))
                {
                    ProjectContext.DownloadProjectFileTo(filename, dataSourceFile);
                }

                currentProgress += percenageToCompletePerFile;
                RaiseTopProgressUpdatedEvent(currentProgress);
            }
        }

        /// <summary>
        /// Combines a parent folder path with an item name, requiring the result to be a direct child of the parent
        /// </summary>
        /// <param name="parentPath">parent folder path</param>
        /// <param name="name">item name</param>
        /// <returns>combined path</returns>
        private static string CombineChildPath(string parentPath, string name)
        {
            var combined = System.IO.Path.Combine(parentPath, name);
            // The parent is normalised to a full path with exactly one trailing separator, so the
            // prefix test cannot match a sibling such as "C:\a2" against "C:\a". An empty parent
            // stands for the current directory.
            var parentFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(parentPath) ? "." : parentPath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            var full = System.IO.Path.GetFullPath(combined);
            // The comparison ignores case, following Windows path rules.
            var relative = full.StartsWith(parentFull, StringComparison.OrdinalIgnoreCase) ? full.Substring(parentFull.Length) : null;
            // A name that is empty, "..", rooted, or contains a separator does not resolve to a
            // single direct child. It is rejected before any directory or file is written outside
            // the parent.
            if (string.IsNullOrEmpty(relative) ||
                relative.IndexOfAny(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }) >= 0)
            {
                throw new InvalidOperationException(string.Format("The name {0} is not a valid file or folder name.", name));
            }

            return combined;
        }

        // Event handler for showing download progress in UI
        private void ProjectContextDownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());

            // Setting Cancel lets a file transfer that is already running stop when the user
            // cancels, instead of finishing first.
            e.Cancel = _cancelToken.IsCancellationRequested;
        }
    }
}
