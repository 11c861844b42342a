/*
 * Shares a link to a single selected file. Both the enable check and the action require exactly
 * one item that is an IProjectFileNode. Folders and multi-item selections therefore never reach
 * the project view model's CanShareLink or ShareLink.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class ShareLinkMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public ShareLinkMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrShareLink + CoreLoc.Regional.StrEllipsis;

        public override string Icon => CoreLoc.Const.StrShareImage;

        public override string ToolTip => CoreLoc.Translated.StrShareLinkToSelectedFile;

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // The conditions are tested left to right. A null list or a count other than 1
            // short-circuits before selectedItems[0] is indexed, and a single folder node then
            // fails the type test.
            if (selectedItems == null || selectedItems.Count != 1 || !(selectedItems[0] is IProjectFileNode))
            {
                return false;
            }

            return Project.CanShareLink(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // This is the same guard as the enable check, applied again because the selection is
            // re-read at execution.
            if (selectedItems == null || selectedItems.Count != 1 || !(selectedItems[0] is IProjectFileNode))
            {
                return;
            }

            Project.ShareLink(selectedItems[0]);
        }
    }
}
