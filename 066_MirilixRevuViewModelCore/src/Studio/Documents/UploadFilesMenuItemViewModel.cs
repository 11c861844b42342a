/*
 * Uploads files into the folder resolved by GetContextFolder(true). The folder is looked up on
 * each enable check and again at execution. The project view model decides whether uploading there
 * is allowed and performs it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class UploadFilesMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public UploadFilesMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrUploadFiles + CoreLoc.Regional.StrEllipsis;

        public override string Icon => CoreLoc.Const.StrStudioUploadFileImage;

        public override string ToolTip => CoreLoc.Translated.StrUploadFilesIntoCurrentFolder;

        protected override bool OnCanExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            // A missing context folder short-circuits to false, so CanUploadFiles never receives
            // null from this call.
            return folderNode != null &&
                   Project.CanUploadFiles(folderNode);
        }

        protected override void OnExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            // The null check keeps UploadFiles from being called when no folder resolves at
            // execution time.
            if (folderNode != null)
            {
                Project.UploadFiles(folderNode);
            }
        }
    }
}
