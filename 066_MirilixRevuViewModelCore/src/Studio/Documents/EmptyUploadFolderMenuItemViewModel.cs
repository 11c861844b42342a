/*
 * Specialises the upload-folder action by overriding only its label, its white folder-upload icon
 * and its disabled-visibility flag. Enable and execute behaviour come unchanged from the inherited
 * action.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class EmptyUploadFolderMenuItemViewModel : UploadFolderActionMenuItemViewModel
    {
        public EmptyUploadFolderMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrUploadFolder;

        public override string Icon => Mirilix.Core.Localization.CoreLoc.Const.StrStudioUploadFolderWhiteImage;

        /// <summary>
        /// This flag is forced off for this variant.
        /// </summary>
        public override bool IsVisibleWhenDisabled => false;
    }
}
