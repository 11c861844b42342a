/*
 * Specialises the new-folder action by overriding only its label, its white folder icon and its
 * disabled-visibility flag. Enable and execute behaviour stay those of the inherited action.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class EmptyNewFolderMenuItemViewModel : NewFolderActionMenuItemViewModel
    {
        public EmptyNewFolderMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrNewFolder;

        public override string Icon => Mirilix.Core.Localization.CoreLoc.Const.StrAddFolderWhiteImage;

        /// <summary>
        /// This flag is turned off here, while the inherited action's setting is left as is.
        /// </summary>
        public override bool IsVisibleWhenDisabled => false;
    }
}
