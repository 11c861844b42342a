using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// Uploads a folder into the folder returned by GetContextFolder(true). It is disabled when
    /// that returns null or when CanUploadFolder refuses.
    /// </summary>
    public class UploadFolderMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public UploadFolderMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrUploadFolder + CoreLoc.Regional.StrEllipsis;

        public override string Icon => CoreLoc.Const.StrStudioUploadFolderImage;

        public override string ToolTip => CoreLoc.Translated.StrUploadFolder;

        protected override bool OnCanExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            return folderNode != null &&
                   Project.CanUploadFolder(folderNode);
        }

        protected override void OnExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            if (folderNode != null)
            {
                Project.UploadFolder(folderNode);
            }
        }
    }
}
