using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// Uploads a folder into the explorer's current folder.
    /// </summary>
    public class UploadFolderActionMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public UploadFolderActionMenuItemViewModel(IStudioProjectViewModel pProject,
                                                   IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
            // Online and refresh changes can change whether the folder may take an upload.
            AddProjectIsOnlineChangedHandler();
            AddProjectRefreshExecutedHandler();
        }

        public override string Text => CoreLoc.Translated.StrUploadFolder + CoreLoc.Regional.StrEllipsis;

        public override string Icon => CoreLoc.Const.StrStudioUploadFolderImage;

        public override string ToolTip => CoreLoc.Translated.StrUploadFolder;

        public override bool IsVisibleWhenDisabled => true;

        protected override bool OnCanExecute(object obj)
        {
            // Only a directory folder can take an upload.
            return SelectionContext?.CurrentFolder is DirectoryViewModel folder
                   && Project.CanUploadFolder(folder.FolderNode);
        }

        protected override void OnExecute(object obj)
        {
            // Checked again, since the current folder may have changed since CanExecute ran.
            if (!(SelectionContext?.CurrentFolder is DirectoryViewModel folder))
                return;

            Project.UploadFolder(folder.FolderNode);
        }
    }
}
