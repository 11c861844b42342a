using System;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// One file of a check-in batch (StudioProjectViewModel.CheckinFileCommand, CheckinFilesPerformer): the file, its
    /// folder, what runs after it is checked in, the comment and whether it is a major version.
    /// </summary>
    public class CheckinFileArgs {
        /// <param name="pPostAction">Runs once the file is checked in.</param>
        /// <param name="pSaveIfDirty">An open document with unsaved edits is saved before the upload.</param>
        /// <param name="pRefreshWorkingCopy">The working copy is replaced by the checked-in project copy.</param>
        public CheckinFileArgs(ProjectFolderNode pParent, IProjectFileNode pFileNode, Action pPostAction, string pComment,
            bool pIsMajor = false, bool pSaveIfDirty = false, bool pRefreshWorkingCopy = true) {
            Parent = pParent;
            FileNode = pFileNode;
            PostAction = pPostAction;
            Comment = pComment;
            IsMajor = pIsMajor;
            SaveIfDirty = pSaveIfDirty;
            RefreshWorkingCopy = pRefreshWorkingCopy;
        }

        public ProjectFolderNode Parent { get; }

        public IProjectFileNode FileNode { get; set; }

        public Action PostAction { get; }

        public string Comment { get; }

        public bool IsMajor { get; }

        public bool SaveIfDirty { get; }

        public bool RefreshWorkingCopy { get; }
    }
}
