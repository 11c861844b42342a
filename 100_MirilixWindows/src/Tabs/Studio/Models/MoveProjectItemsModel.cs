/*
 * Moves a set of project files and then folders into one target folder as a cancellable task with
 * one progress bar. Before moving, it collects the distinct parent folders of every source item.
 * Each file and folder move advances the progress and shows its name. Whether the moves finish,
 * fail or are cancelled, the finally block then refreshes each collected parent and finally the
 * target. The bar therefore fills in equal steps, one per move, one per parent refresh and one for
 * the target.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    public class MoveProjectItemsModel : AbstractSingleProgressTask
    {
        public MoveProjectItemsModel(IProjectContext projectContext,
            List<IStudioProjectFile> sourceProjectFiles,
            List<IStudioProjectFolder> sourceProjectFolders,
            IStudioProjectFolder targetFolder)
        {
            ProjectContext = projectContext;
            SourceProjectFiles = sourceProjectFiles;
            SourceProjectFolders = sourceProjectFolders;
            TargetFolder = targetFolder;
        }

        public override string CancelTitle => Resources.StrCancelMove;
        public override string CancelQuestion => Resources.StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders;

        protected IProjectContext ProjectContext { get; private set; }
        protected List<IStudioProjectFile> SourceProjectFiles { get; private set; }
        protected List<IStudioProjectFolder> SourceProjectFolders { get; private set; }
        protected IStudioProjectFolder TargetFolder { get; private set; }

        protected override void Task(CancellationToken cancelToken)
        {
            // Parents are looked up before any move, because after the move FindParentOf would
            // return the target instead of the original folder.
            var folderParents = SourceProjectFiles.Select(f => ProjectContext.FindParentOf(f.ID))
                .Concat(SourceProjectFolders.Select(f => ProjectContext.FindParentOf(f.ID))).ToList();

            var orgRefreshFolders = new List<IStudioProjectFolder>();
            // Each parent is cast to IStudioProjectFolder, so every FindParentOf result here must
            // be a folder.
            orgRefreshFolders.AddRange(folderParents.Cast<IStudioProjectFolder>());

            // Items that share a parent yield that folder only once, so it is refreshed only once.
            var refreshFolders = orgRefreshFolders.Distinct().ToList();

            // The extra 1 is the final target refresh. For example, 2 files, 1 folder and 2
            // distinct parents give total 6 and an increment of 1/6, so the bar reaches 1.0 only
            // if every step runs.
            double total = SourceProjectFiles.Count() + SourceProjectFolders.Count() + refreshFolders.Count() + 1;
            double increment = 1 / total;
            double progress = 0;

            // This check sits outside the try, so cancelling before the first move also skips
            // every refresh.
            cancelToken.ThrowIfCancellationRequested();

            try
            {
                foreach (var file in SourceProjectFiles)
                {
                    cancelToken.ThrowIfCancellationRequested();

                    // The interpolation only appends "..." to the resource text; string.Format
                    // then fills that text's placeholder with the item name.
                    RaiseBottomMessageUpdatedEvent(string.Format($"{Resources.StrMovingX}...", file.Name));
                    ProjectContext.MoveFileToFolder(file.Name, file.ID, TargetFolder.ID);

                    progress += increment;
                    RaiseBottomProgressUpdatedEvent(progress);
                }

                foreach (var folder in SourceProjectFolders)
                {
                    cancelToken.ThrowIfCancellationRequested();

                    RaiseBottomMessageUpdatedEvent(string.Format($"{Resources.StrMovingX}...", folder.Name));
                    ProjectContext.MoveFolderToFolder(folder.Name, folder.ID, TargetFolder.ID);

                    progress += increment;
                    RaiseBottomProgressUpdatedEvent(progress);
                }
            }
            finally
            {
                foreach (var folder in refreshFolders)
                {
                    RaiseBottomMessageUpdatedEvent(string.Format($"{Resources.StrUpdatingX}...", folder.Name));
                    ProjectContext.RefreshFolderContents(folder, setNotificationDirty: true, forceOnline: false);

                    progress += increment;
                    RaiseBottomProgressUpdatedEvent(progress);
                }

                // The target is refreshed last and on its own, as the +1 step in total.
                RaiseBottomMessageUpdatedEvent(string.Format($"{Resources.StrUpdatingX}...", TargetFolder.Name));
                ProjectContext.RefreshFolderContents(TargetFolder, setNotificationDirty: true, forceOnline: false);

                progress += increment;
                RaiseBottomProgressUpdatedEvent(progress);
            }
        }
    }
}
