using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Mirilix.Windows.Properties;

using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;
using Mirilix.Core.Localization;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    /// <summary>
    /// A task that wraps all the details of copying a collection of Studio project items.
    /// </summary>
    public class CopyProjectItemsModel : AbstractSingleProgressTask
    {
        /// <summary>
        /// A specification that checks to see if a given file name is too long for the operation.
        /// </summary>
        /// <value>The name length spec.</value>
        public ISpecification<string> NameLengthSpec
        {
            get
            {
                // A default specification is created on first read. After that, the setter always
                // throws.
                if (nameLengthSpec == null)
                {
                    nameLengthSpec = new ProjectItemNameLengthSpecification();
                }
                return nameLengthSpec;
            }
            set
            {
                // The specification can be set only once, with a non-null value, and only before
                // anything has read it.
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                else if (nameLengthSpec != null)
                {
                    throw new InvalidOperationException();
                }
                nameLengthSpec = value;
            }
        }

        /// <summary>
        /// Gets the title displayed on the cancel confirmation dialog.
        /// </summary>
        /// <value>The cancel title.</value>
        public override string CancelTitle
        {
            get { return Resources.StrCancelCopy; }
        }

        /// <summary>
        /// Gets the question asked on the cancel confirmation dialog.
        /// </summary>
        /// <value>The cancel question.</value>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyProjectItemsModel"/> class.
        /// </summary>
        /// <param name="projectContext">The project context.</param>
        /// <param name="sourceFiles">The source files.</param>
        /// <param name="sourceFolders">The source folders.</param>
        /// <param name="targetFolder">The target folder.</param>
        public CopyProjectItemsModel(IProjectContext projectContext, List<IStudioProjectFile> sourceFiles,
                                     List<IStudioProjectFolder> sourceFolders, IStudioProjectFolder targetFolder)
        {
            this.ProjectContext = projectContext;
            this.SourceFiles = sourceFiles;
            this.SourceFolders = sourceFolders;
            this.TargetFolder = targetFolder;
        }

        /// <summary>
        /// Performs the copy operation on a background thread.
        /// </summary>
        /// <param name="cancelToken">The cancel token.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            // The token is stored so every helper can check it without it being passed along.
            this.cancelToken = cancelToken;
            PerformCopy();
        }

        /// <summary>
        /// Performs the actual copy.
        /// </summary>
        void PerformCopy()
        {
            // Progress is split into one equal share per source folder plus one shared share for
            // all loose files. With 2 folders and 3 files, intervals is 3, each folder gets 1/3
            // and each file 1/9.
            double intervals = SourceFolders.Count() + (SourceFiles.Any() ? 1 : 0);
            double blockSize = SourceFiles.Count();
            double amountToUpdate = 1.0 / intervals;
            double blockValue = amountToUpdate / blockSize;
            double currentValue = 0.0;

            // The target's contents are refreshed before unique names are worked out, so the name
            // checks see the current items.
            ProjectContext.RefreshFolderContents(TargetFolder, true);

            cancelToken.ThrowIfCancellationRequested();

            foreach (IStudioProjectFile currentFile in SourceFiles)
            {
                // Cancellation is checked before each item. An item that is already being copied
                // finishes first.
                cancelToken.ThrowIfCancellationRequested();

                //See if there are any file names that conflict
                string uniqueName = ProjectContext.GetUniqueFileName(TargetFolder.ID, currentFile.Name);

                // A name that is too long stops the whole operation. Items already copied stay in
                // place.
                if (!NameLengthSpec.IsSpecifiedBy(uniqueName))
                {
                    // The message shows the source name, not the renamed one that failed the
                    // check.
                    throw new NotSupportedException(String.Format(CoreLoc.Translated.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong, currentFile.Name));
                }

                RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrCopyingDot3X, uniqueName));

                ProjectContext.CopyFileToFolder(uniqueName, currentFile.ID, TargetFolder.ID);
                currentValue += blockValue;
                RaiseBottomProgressUpdatedEvent(currentValue);
            }

            // Loose files are copied before folders. Their share of progress comes first in the
            // bar.
            foreach (IStudioProjectFolder copyMe in SourceFolders)
            {
                // currentValue is passed by value, so progress added inside the folder copy is not
                // returned here. The caller advances by the folder's whole share afterwards
                // instead.
                CopyProjectFolder(copyMe, TargetFolder, currentValue, amountToUpdate);
                currentValue += amountToUpdate;
            }
        }

        /// <summary>
        /// Copy the project folder. (works in conjunction with PerformCopy())
        /// </summary>
        /// <param name="sourceFolder">The source folder.</param>
        /// <param name="targetFolder">The target folder.</param>
        /// <param name="current">The current.</param>
        /// <param name="weight">The weight.</param>
        public void CopyProjectFolder(IStudioProjectFolder sourceFolder, IStudioProjectFolder targetFolder, double current, double weight)
        {
            // Both folders are looked up again by ID, so the work uses the context's records
            // rather than the objects handed in.
            IStudioProjectFolder fromFolder = ProjectContext.FindFolderByID(sourceFolder.ID);
            IStudioProjectFolder toFolder = ProjectContext.FindFolderByID(targetFolder.ID);

            cancelToken.ThrowIfCancellationRequested();

            // The whole source tree is read before any folder is created in the target. Items
            // added by this copy are therefore not in the snapshot.
            MirilixCollaborationResponse recursiveItems = ProjectContext.GetAllProjectItems(fromFolder.ID);

            //See if the target folder already exists
            List<IStudioProjectFolder> allFolders = ProjectContext.GetFirstLevelOf(toFolder.ID).OfType<IStudioProjectFolder>().ToList();
            // The name match ignores case, as ToLower is applied to both sides.
            IStudioProjectFolder findSameName = allFolders.Find(p => p.Name.ToLower() == fromFolder.Name.ToLower());
            if (findSameName == null)
            {
                RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrCreatingDot3X, fromFolder.Name));
                findSameName = ProjectContext.AddFolderToFolder(fromFolder.Name, toFolder);
            }
            else
            {
                // When a folder with the same name exists, a new folder with a unique name is
                // created beside it. Contents are not merged into the existing folder.
                string uniqueName = ProjectContext.GetUniqueFolderName(targetFolder.ID, fromFolder.Name);
                findSameName = ProjectContext.AddFolderToFolder(uniqueName, targetFolder);
                RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrUpdatingDot3X, findSameName.Name));
            }

            //Then begin copying (passing in the new folder id)
            CopyRecursiveOnFolder(findSameName, recursiveItems, current, weight);
        }

        /// <summary>
        /// A recursive called copy. (works in conjunction with CopyProjectFolder())
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <param name="current">The current.</param>
        /// <param name="weight">The weight.</param>
        void CopyRecursiveOnFolder(IStudioProjectFolder target, MirilixCollaborationResponse source, double current, double weight)
        {
            double intervals = source.ProjectFolders.Count() + (source.ProjectFiles.Any() ? 1 : 0);
            double blockSize = source.ProjectFiles.Count();
            // The same split is applied to this folder's own weight. With weight 1/3, 1 subfolder
            // and 2 files, each section is 1/6 and each file is 1/12.
            double sectionWeight = weight / intervals;
            // When there are no files, blockSize is 0 and blockValue is never read, because the
            // file loop below does not run.
            double blockValue = sectionWeight / blockSize;

            cancelToken.ThrowIfCancellationRequested();

            // The refresh makes later first-level lookups in this folder see its current items.
            ProjectContext.RefreshFolderContents(target, true);

            //First copy over the folders, (this is so we can grab their ID and pass them into the recursive call)
            //also creating hte folder (or updating the name) in Studio
            foreach (global::Mirilix.Studio.Client.SDK.Data.ProjectFolder folder in source.ProjectFolders)
            {
                cancelToken.ThrowIfCancellationRequested();
                // First-level contents are read again on every pass, so folders created earlier in
                // this loop count as clashes.
                List<IStudioProjectFolder> allFolders = ProjectContext.GetFirstLevelOf(target.ID).OfType<IStudioProjectFolder>().ToList();
                IStudioProjectFolder findSameName = allFolders.Find(p => p.Name.ToLower() == folder.Name.ToLower());
                if (findSameName == null)
                {
                    RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrCreatingDot3X, folder.Name));
                    findSameName = ProjectContext.AddFolderToFolder(folder.Name, target);
                }
                else
                {
                    // Same-name folders get a new unique name rather than being reused, matching
                    // the top-level behaviour.
                    string uniqueName = ProjectContext.GetUniqueFolderName(target.ID, folder.Name);
                    findSameName = ProjectContext.AddFolderToFolder(uniqueName, target);
                    RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrUpdatingDot3X, findSameName.Name));
                }

                // Recursion receives this folder's section as its whole weight, so nested progress
                // never goes past the parent's share.
                CopyRecursiveOnFolder(findSameName, folder, current, sectionWeight);

                // A local copy of current is advanced after the recursive call returns. The
                // callee's increments stay inside its own copy.
                current += sectionWeight;
                RaiseBottomProgressUpdatedEvent(current);
            }

            foreach (global::Mirilix.Studio.Client.SDK.Data.ProjectFile file in source.ProjectFiles)
            {
                cancelToken.ThrowIfCancellationRequested();

                //See if there are any file names that conflict
                string uniqueName = ProjectContext.GetUniqueFileName(target.ID, file.Name);

                if (!NameLengthSpec.IsSpecifiedBy(uniqueName))
                {
                    throw new NotSupportedException(String.Format(CoreLoc.Translated.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong, file.Name));
                }

                RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrCopyingDot3X, uniqueName));

                // Progress is raised after each file, so the bar moves in blockValue steps within
                // the files' section.
                ProjectContext.CopyFileToFolder(uniqueName, file.ID, target.ID);
                current += blockValue;
                RaiseBottomProgressUpdatedEvent(current);
            }
        }

        /// <summary>
        /// A recursive called copy for a nested folder. (works in conjunction with CopyProjectFolder())
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <param name="current">The current.</param>
        /// <param name="weight">The weight.</param>
        void CopyRecursiveOnFolder(IStudioProjectFolder target, global::Mirilix.Studio.Client.SDK.Data.ProjectFolder source, double current, double weight)
        {
            // This overload handles nested folders from the snapshot and splits weight the same
            // way as the top-level overload.
            double intervals = source.ProjectFolders.Count() + (source.ProjectFiles.Any() ? 1 : 0);
            double blockSize = source.ProjectFiles.Count();
            double sectionWeight = weight / intervals;
            double blockValue = sectionWeight / blockSize;

            cancelToken.ThrowIfCancellationRequested();

            // The freshly created target is refreshed before its first-level contents are read.
            ProjectContext.RefreshFolderContents(target, true);

            foreach (global::Mirilix.Studio.Client.SDK.Data.ProjectFolder folder in source.ProjectFolders)
            {
                cancelToken.ThrowIfCancellationRequested();
                List<IStudioProjectFolder> allFolders = ProjectContext.GetFirstLevelOf(target.ID).OfType<IStudioProjectFolder>().ToList();
                IStudioProjectFolder findSameName = allFolders.Find(p => p.Name.ToLower() == folder.Name.ToLower());
                if (findSameName == null)
                {
                    RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrCreatingDot3X, folder.Name));
                    findSameName = ProjectContext.AddFolderToFolder(folder.Name, target);
                }
                else
                {
                    string uniqueName = ProjectContext.GetUniqueFolderName(target.ID, folder.Name);
                    findSameName = ProjectContext.AddFolderToFolder(uniqueName, target);
                    RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrUpdatingDot3X, findSameName.Name));
                }

                // Nested folders recurse with their section as the new weight, keeping the total
                // within the parent's share.
                CopyRecursiveOnFolder(findSameName, folder, current, sectionWeight);

                current += sectionWeight;
                RaiseBottomProgressUpdatedEvent(current);
            }

            foreach (global::Mirilix.Studio.Client.SDK.Data.ProjectFile file in source.ProjectFiles)
            {
                cancelToken.ThrowIfCancellationRequested();

                //See if there are any file names that conflict
                string uniqueName = ProjectContext.GetUniqueFileName(target.ID, file.Name);

                // The same length rule applies at every depth.
                if (!NameLengthSpec.IsSpecifiedBy(uniqueName))
                {
                    throw new NotSupportedException(String.Format(CoreLoc.Translated.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong, file.Name));
                }

                RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrCopyingDot3X, uniqueName));

                ProjectContext.CopyFileToFolder(uniqueName, file.ID, target.ID);
                current += blockValue;
                RaiseBottomProgressUpdatedEvent(current);
            }
        }
        
        #region fields
        ISpecification<string> nameLengthSpec;
        protected IProjectContext ProjectContext { get; set; }
        protected List<IStudioProjectFile> SourceFiles { get; set; }
        protected List<IStudioProjectFolder> SourceFolders { get; set; }
        protected IStudioProjectFolder TargetFolder { get; set; }
        CancellationToken cancelToken;
        #endregion
    }
}
