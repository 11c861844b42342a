/*
 * Revokes checkout for the whole current selection, passing the list as it is to the project view
 * model for both the enable check and the action. Unlike the single-item commands, no count or
 * null check happens here.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class RevokeCheckoutMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public RevokeCheckoutMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrRevokeCheckout;

        public override string Icon => CoreLoc.Const.StrDMSCheckOutUndoImage;

        public override string ToolTip => null;

        protected override bool OnCanExecute(object obj)
        {
            var selectedItems = GetSelectedProjectItems();
            // Whatever the selection holds, whether empty or many items, is judged by
            // CanRevokeCheckout.
            return Project.CanRevokeCheckout(selectedItems);
        }

        protected override void OnExecute(object obj)
        {
            var selectedItems = GetSelectedProjectItems();
            Project.RevokeCheckout(selectedItems);
        }
    }
}
