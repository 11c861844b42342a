/*
 * Moves a selection of project files and folders into one target folder as a cancellable task that
 * reports message and progress events, then refreshes every folder the move touched. Task first
 * collects the distinct parent folders of the source items, gives each file, folder, distinct
 * parent and the target one equal share of progress, then moves all files before all folders.
 * Cancellation is checked before each move. The finally block refreshes the parents and then the
 * target even when a move throws or is cancelled, so the listing shows whatever did move.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// The model class used to support the move workflow.
    /// </summary>
    public class MoveProjectItemsModel : AbstractSingleProgressTask
    {
        private IProjectContext _mProjectContext;
        private List<IProjectFile> _mSourceProjectFiles;
        private List<IProjectFolder> _mSourceProjectFolders;
        private IProjectFolder _mTargetFolder;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="projectContext">The project.</param>
        /// <param name="sourceProjectFiles">The source files.</param>
        /// <param name="sourceProjectFolders">The source folders.</param>
        /// <param name="targetFolder">The target folder to move the source items into.</param>
        public MoveProjectItemsModel(IProjectContext projectContext,
            List<IProjectFile> sourceProjectFiles,
            List<IProjectFolder> sourceProjectFolders,
            IProjectFolder targetFolder)
            : base()
        {
            ProjectContext = projectContext;
            SourceProjectFiles = sourceProjectFiles;
            SourceProjectFolders = sourceProjectFolders;
            TargetFolder = targetFolder;
        }

        #region AbstractOperationWithCancelOptionTask Events

        /// <summary>
        /// The cancel title.
        /// </summary>
        public override string CancelTitle
        {
            get { return Properties.Resources.StrCancelMove; }
        }
        /// <summary>
        /// The cancel question.
        /// </summary>
        public override string CancelQuestion
        {
            get { return Properties.Resources.StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The project context.
        /// </summary>
        protected IProjectContext ProjectContext
        {
            get { return _mProjectContext; }
            private set { _mProjectContext = value; }
        }
        /// <summary>
        /// The source project files.
        /// </summary>
        protected List<IProjectFile> SourceProjectFiles
        {
            get { return _mSourceProjectFiles; }
            private set { _mSourceProjectFiles = value; }
        }
        /// <summary>
        /// The source project folders.
        /// </summary>
        protected List<IProjectFolder> SourceProjectFolders
        {
            get { return _mSourceProjectFolders; }
            private set { _mSourceProjectFolders = value; }
        }
        /// <summary>
        /// The target folder.
        /// </summary>
        protected IProjectFolder TargetFolder
        {
            get { return _mTargetFolder; }
            private set { _mTargetFolder = value; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The core task.
        /// </summary>
        protected override void Task(CancellationToken cancelToken)
        {
            // Select is lazy, so FindParentOf runs only when AddRange enumerates these sequences
            // below, which happens before any move and so yields the items' original parents.
            var parentsOfTargetFiles = SourceProjectFiles.Select(a => ProjectContext.FindParentOf(a.ID));
            var parentsOfTargetFolders = SourceProjectFolders.Select(a => ProjectContext.FindParentOf(a.ID));

            var foldersToUpdate = new List<IProjectFolder>();
            // Cast requires each returned parent to be an IProjectFolder, or enumeration throws
            // here before anything is moved.
            foldersToUpdate.AddRange(parentsOfTargetFiles.Cast<IProjectFolder>());
            foldersToUpdate.AddRange(parentsOfTargetFolders.Cast<IProjectFolder>());

            // Several items can share one parent; Distinct, using the folders' default equality,
            // keeps one entry per folder so each is refreshed once.
            var uniqueFoldersToUpdate = foldersToUpdate.Distinct().ToList();

            // The extra 1 is the target folder's refresh, and the double literal keeps the
            // division floating-point and never zero. Example: 3 files, 1 folder and 2 distinct
            // parents give 3 + 1 + 2 + 1 = 7, so each step adds about 0.143 and the last one
            // reaches 1.0.
            var totalWorkItems = SourceProjectFiles.Count()
                + SourceProjectFolders.Count()
                + uniqueFoldersToUpdate.Count()
                + 1d;
            var workItemWeight = 1d / totalWorkItems;
            var runningPercentCompleteEstimate = 0d;

            // Because this check is outside the try, a cancel requested before any work skips the
            // refresh block entirely.
            cancelToken.ThrowIfCancellationRequested();

            try
            {
                // for each selected file and folder, move to the target directory.
                foreach (var itm in SourceProjectFiles)
                {
                    // Throwing here leaves the loop, but the finally block still runs; the unmoved
                    // items' shares are never added, so progress stays below 1.0 after a cancel.
                    cancelToken.ThrowIfCancellationRequested();
                    RaiseOperationMessageUpdatedEvent(string.Format(Properties.Resources.StrMovingX + "...", itm.Name));
                    ProjectContext.MoveFileToFolder(itm.Name, itm.ID, TargetFolder.ID);
                    runningPercentCompleteEstimate += workItemWeight;
                    RaiseOperationProgressUpdatedEvent(runningPercentCompleteEstimate);
                }

                // Folders move only after every file has moved.
                foreach (var itm in SourceProjectFolders)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    RaiseOperationMessageUpdatedEvent(string.Format(Properties.Resources.StrMovingX + "...", itm.Name));
                    ProjectContext.MoveFolderToFolder(itm.Name, itm.ID, TargetFolder.ID);
                    runningPercentCompleteEstimate += workItemWeight;
                    RaiseOperationProgressUpdatedEvent(runningPercentCompleteEstimate);
                }
            }
            finally
            {
                // Runs on success, cancel or failure; any exception from the try continues to
                // propagate once these refreshes finish.
                foreach (var f in uniqueFoldersToUpdate)
                {
                    RaiseOperationMessageUpdatedEvent(string.Format(Properties.Resources.StrUpdatingX + "...", f.Name));
                    ProjectContext.RefreshFolderContents(f, true, false);
                    runningPercentCompleteEstimate += workItemWeight;
                    RaiseOperationProgressUpdatedEvent(runningPercentCompleteEstimate);
                }

                // The target is refreshed last and accounts for the extra share counted in
                // totalWorkItems.
                RaiseOperationMessageUpdatedEvent(string.Format(Properties.Resources.StrUpdatingX + "...", TargetFolder.Name));
                ProjectContext.RefreshFolderContents(TargetFolder, true, false);
                runningPercentCompleteEstimate += workItemWeight;
                RaiseOperationProgressUpdatedEvent(runningPercentCompleteEstimate);
            }
        }

        #endregion
    }
}
