using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Specifications.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// UIModel for copying the contents of one project folder to another.
    /// </summary>
    public class CopyProjectItemsModel : AbstractSingleProgressTask
    {
        #region Fields.

        private ISpecification<string> _NameLengthSpec;

        private IProjectContext _ProjectContext;

        private List<IProjectFile> _SourceFiles;

        private List<IProjectFolder> _SourceFolders;

        private IProjectFolder _TargetFolder;

        private CancellationToken _CancelToken;

        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the CopyProjectItemsModel class.
        /// </summary>
        public CopyProjectItemsModel(IProjectContext projectContext, List<IProjectFile> sourceFiles, List<IProjectFolder> sourceFolders, IProjectFolder targetFolder)
        {
            ProjectContext = projectContext;
            SourceFiles = sourceFiles;
            SourceFolders = sourceFolders;
            TargetFolder = targetFolder;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Gets the cancel window title for this task.
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelCopy; }
        }

        /// <summary>
        /// Gets the cancel confirmation message for this task.
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders; }
        }

        /// <summary>
        /// Gets or sets the context containing the files and folders to be copied.
        /// </summary>
        protected IProjectContext ProjectContext
        {
            get { return _ProjectContext; }
            set { _ProjectContext = value; }
        }

        /// <summary>
        /// Gets or sets the list of files to be copied.
        /// </summary>
        protected List<IProjectFile> SourceFiles
        {
            get { return _SourceFiles; }
            set { _SourceFiles = value; }
        }

        /// <summary>
        /// Gets or sets the list of folders to be copied.
        /// </summary>
        protected List<IProjectFolder> SourceFolders
        {
            get { return _SourceFolders; }
            set { _SourceFolders = value; }
        }

        /// <summary>
        /// Gets or sets the Target folder.
        /// </summary>
        protected IProjectFolder TargetFolder
        {
            get { return _TargetFolder; }
            set { _TargetFolder = value; }
        }

        /// <summary>
        /// Gets or sets a specification representing the maximum allowed length for item names.
        /// </summary>
        public ISpecification<string> NameLengthSpec
        {
            // This is lazily created on first read. The setter only accepts a replacement before
            // this getter has ever run.
            get
            {
                if (_NameLengthSpec == null)
                {
                    _NameLengthSpec = new ProjectItemNameLengthSpecification();
                }

                return _NameLengthSpec;
            }

            set
            {
                if (value == null)
                {
                    throw new System.InvalidOperationException();
                }

                // The spec can be set at most once, and only before it is first read, so the check
                // cannot change partway through a copy.
                if (_NameLengthSpec != null)
                {
                    throw new System.InvalidOperationException();
                }

                _NameLengthSpec = value;
            }
        }


        #endregion

        #region Methods.

        /// <summary>
        /// The task to be run. The given token can be used to indicate if the task has been cancelled.
        /// </summary>
        /// <param name="cancelToken">A CancellationToken that can be used to determine if the task needs to be aborted.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            _CancelToken = cancelToken;
            CopyContents();
        }

        private void CopyContents()
        {
            // Progress for the whole copy spans 0.0 to 1.0: each top-level folder gets one equal
            // share, and all loose files together take one more share. With 3 folders and 4 files,
            // totalCount is 4, each folder gets 0.25 and each file gets 0.0625.
            var totalCount = SourceFolders.Count() + (SourceFiles.Any() ? 1 : 0);
            var totalFilesCount = SourceFiles.Count();

            var topLevelFolderPercentage = 1.0 / totalCount;
            // With no source files this divides by zero and yields infinity, but it is never used
            // because the file loop does not run. With no folders and no files, totalCount is 0
            // and the folder share is also infinity.
            var topLevelFilePercentage = topLevelFolderPercentage / totalFilesCount;

            var current = 0.0;

            // Refresh the folder contents in case something was added/updated.
            ProjectContext.RefreshFolderContents(TargetFolder, true, false);

            // Copy the files.
            _CancelToken.ThrowIfCancellationRequested();
            foreach (var file in SourceFiles)
            {
                _CancelToken.ThrowIfCancellationRequested();

                // Check if a file with this name already exists in the folder - if so, the prefix (n) will be added.
                var uniqueFileName = ProjectContext.GetUniqueFileName(TargetFolder.ID, file.Name);

                // Check if the file name length is allowed.
                if (!NameLengthSpec.IsSpecifiedBy(uniqueFileName))
                {
                    throw new System.NotSupportedException(string.Format(Resources.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong, file.Name));
                }

                RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrCopyingDot3X, uniqueFileName));
                ProjectContext.CopyFileToFolder(uniqueFileName, file.ID, TargetFolder.ID);
                current += topLevelFilePercentage;
                RaiseOperationProgressUpdatedEvent(current);
            }

            // Copy the folders and their contents.
            foreach (var folder in SourceFolders)
            {
                // Each folder is given the progress reached so far and its own share. The nested
                // copy only reports within that share, and this loop adds the share afterwards.
                CopyProjectFolder(folder, TargetFolder, current, topLevelFolderPercentage);
                current += topLevelFolderPercentage;
            }
        }

        /// <summary>
        /// Copies the source folder into the target project folder.
        /// </summary>
        /// <param name="sourceFolder">The folder to be copied.</param>
        /// <param name="targetFolder">The folder that the source folder will be copied to.</param>
        /// <param name="current">The current progress.</param>
        /// <param name="weight">The weight of the items being copied.</param>
        public void CopyProjectFolder(IProjectFolder sourceFolder, IProjectFolder targetFolder, double current, double weight)
        {
            // We must get the source folder from the context in case it was updated.
            var fullSourceFolder = ProjectContext.FindFolderByID(sourceFolder.ID);

            // We also must get the target folder from the context in case it was updated.
            var parentFolder = ProjectContext.FindFolderByID(targetFolder.ID);

            // Next, get the whole source folder.
            _CancelToken.ThrowIfCancellationRequested();
            var folderData = ProjectContext.GetAllProjectItems(fullSourceFolder.ID);

            var parentFolderChildren = ProjectContext.GetFirstLevelOf(parentFolder.ID).OfType<IProjectFolder>().ToList();

            // Create the folder in the target.
            var targetProjectFolder = parentFolderChildren.Find(p => p.Name.ToLower() == fullSourceFolder.Name.ToLower());
            if (targetProjectFolder == null)
            {
                RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrCreatingDot3X, fullSourceFolder.Name));
                targetProjectFolder = ProjectContext.AddFolderToFolder(fullSourceFolder.Name, parentFolder);
            }
            else
            {
                // The folder already exists, so get a unique name.
                var uniqueFolderName = ProjectContext.GetUniqueFolderName(targetFolder.ID, fullSourceFolder.Name);

                // Then add the folder.
                targetProjectFolder = ProjectContext.AddFolderToFolder(uniqueFolderName, targetFolder);
                RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, targetProjectFolder.Name));
            }
            // The contents come from folderData, which was fetched before the target folder was
            // created. Copying a folder into itself therefore does not pick up the new copy.
            CopyFolderContents(targetProjectFolder, folderData, current, weight);
        }

        /// <summary>
        /// This is the top-level entry for one folder's fetched contents. The overload below
        /// handles nested ProjectFolder entries with the same logic, and progress is split inside
        /// the weight handed in.
        /// </summary>
        private void CopyFolderContents(IProjectFolder targetFolder, Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse folderData, double current, double weight)
        {
            var totalCount = folderData.ProjectFolders.Count() + (folderData.ProjectFiles.Any() ? 1 : 0);
            var totalFilesCount = folderData.ProjectFiles.Count();

            var topLevelFolderPercentage = weight / totalCount;
            var topLevelFilePercentage = topLevelFolderPercentage / totalFilesCount;

            _CancelToken.ThrowIfCancellationRequested();

            // We need to refresh the target folder after creating any subfolders.
            ProjectContext.RefreshFolderContents(targetFolder, true, false);

            // Copy the folders and their contents into the target folder.
            foreach (var folder in folderData.ProjectFolders)
            {
                _CancelToken.ThrowIfCancellationRequested();

                var targetProjectFolders = ProjectContext.GetFirstLevelOf(targetFolder.ID).OfType<IProjectFolder>().ToList();

                // If this folder doesn't exist in the target folder, then add it.
                var targetProjectFolder = targetProjectFolders.Find(p => p.Name.ToLower() == folder.Name.ToLower());
                if (targetProjectFolder == null)
                {
                    RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrCreatingDot3X, folder.Name));
                    targetProjectFolder = ProjectContext.AddFolderToFolder(folder.Name, targetFolder);
                }
                else
                {
                    // The folder already exists, so get a unique name.
                    var uniqueFolderName = ProjectContext.GetUniqueFolderName(targetFolder.ID, folder.Name);

                    // Then add the folder.
                    targetProjectFolder = ProjectContext.AddFolderToFolder(uniqueFolderName, targetFolder);
                    RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, targetProjectFolder.Name));
                }
                // This recursion goes through the ProjectFolder overload, with this subfolder's
                // share as its weight.
                CopyFolderContents(targetProjectFolder, folder, current, topLevelFolderPercentage);

                current += topLevelFolderPercentage;
                RaiseOperationProgressUpdatedEvent(current);
            }

            // Copy the files.
            foreach (var file in folderData.ProjectFiles)
            {
                _CancelToken.ThrowIfCancellationRequested();

                // Check if a file with this name already exists in the folder - if so, the prefix (n) will be added.
                var uniqueFileName = ProjectContext.GetUniqueFileName(targetFolder.ID, file.Name);

                // Check if the file name length is allowed.
                if (!NameLengthSpec.IsSpecifiedBy(uniqueFileName))
                {
                    throw new System.NotSupportedException(string.Format(Resources.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong, file.Name));
                }

                RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrCopyingDot3X, uniqueFileName));
                ProjectContext.CopyFileToFolder(uniqueFileName, file.ID, targetFolder.ID);
                current += topLevelFilePercentage;
                RaiseOperationProgressUpdatedEvent(current);
            }
        }

        /// <summary>
        /// This recursive overload works on nested folder data. Its weight is the parent's share
        /// for this folder, and progress it reports stays within current plus weight.
        /// </summary>
        private void CopyFolderContents(IProjectFolder targetFolder, Mirilix.Studio.Data.ResponseObjects.ProjectFolder folderData, double current, double weight)
        {
            var totalCount = folderData.ProjectFolders.Count() + (folderData.ProjectFiles.Any() ? 1 : 0);
            var totalFilesCount = folderData.ProjectFiles.Count();

            var topLevelFolderPercentage = weight / totalCount;
            var topLevelFilePercentage = topLevelFolderPercentage / totalFilesCount;

            _CancelToken.ThrowIfCancellationRequested();

            // We need to refresh the target folder after creating any subfolders.
            ProjectContext.RefreshFolderContents(targetFolder, true, false);

            // Copy the folders and their contents into the target folder.
            foreach (var folder in folderData.ProjectFolders)
            {
                _CancelToken.ThrowIfCancellationRequested();

                var targetProjectFolders = ProjectContext.GetFirstLevelOf(targetFolder.ID).OfType<IProjectFolder>().ToList();

                // If this folder doesn't exist in the target folder, then add it.
                var targetProjectFolder = targetProjectFolders.Find(p => p.Name.ToLower() == folder.Name.ToLower());
                if (targetProjectFolder == null)
                {
                    RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrCreatingDot3X, folder.Name));
                    targetProjectFolder = ProjectContext.AddFolderToFolder(folder.Name, targetFolder);
                }
                else
                {
                    // The folder already exists, so get a unique name.
                    var uniqueFolderName = ProjectContext.GetUniqueFolderName(targetFolder.ID, folder.Name);

                    // Then add the folder.
                    targetProjectFolder = ProjectContext.AddFolderToFolder(uniqueFolderName, targetFolder);
                    RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrUpdatingDot3X, targetProjectFolder.Name));
                }
                CopyFolderContents(targetProjectFolder, folder, current, topLevelFolderPercentage);

                current += topLevelFolderPercentage;
                RaiseOperationProgressUpdatedEvent(current);
            }

            // Copy the files.
            foreach (var file in folderData.ProjectFiles)
            {
                _CancelToken.ThrowIfCancellationRequested();

                // Check if a file with this name already exists in the folder - if so, the prefix (n) will be added.
                var uniqueFileName = ProjectContext.GetUniqueFileName(targetFolder.ID, file.Name);

                // Check if the file name length is allowed.
                if (!NameLengthSpec.IsSpecifiedBy(uniqueFileName))
                {
                    throw new System.NotSupportedException(string.Format(Resources.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong, file.Name));
                }

                RaiseOperationMessageUpdatedEvent(string.Format(Resources.StrCopyingDot3X, uniqueFileName));
                ProjectContext.CopyFileToFolder(uniqueFileName, file.ID, targetFolder.ID);
                current += topLevelFilePercentage;
                RaiseOperationProgressUpdatedEvent(current);
            }
        }

        #endregion
    }
}
