/*
 * Specialises the upload-files action by overriding only its label, its white upload icon and its
 * disabled-visibility flag. The inherited class still decides when the command runs and what it
 * does.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class EmptyUploadFilesMenuItemViewModel : UploadFilesActionMenuItemViewModel
    {
        public EmptyUploadFilesMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrUploadFiles;

        public override string Icon => Mirilix.Core.Localization.CoreLoc.Const.StrStudioUploadFileWhiteImage;

        /// <summary>
        /// This flag is forced off for this variant.
        /// </summary>
        public override bool IsVisibleWhenDisabled => false;
    }
}
