/*
 * Undoes checkout for the current selection by handing the whole list, of any size, to the project
 * view model for both the enable check and the action. It uses the same icon as the
 * revoke-checkout command.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class UndoCheckoutMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public UndoCheckoutMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrUndoCheckout;

        public override string Icon => CoreLoc.Const.StrDMSCheckOutUndoImage;

        public override string ToolTip => CoreLoc.Translated.StrUndoCheckoutForCurrentSelection;

        protected override bool OnCanExecute(object obj)
        {
            var selectedItems = GetSelectedProjectItems();
            // There is no count or null check here; CanUndoCheckout alone decides for empty or
            // multi-item selections.
            return Project.CanUndoCheckout(selectedItems);
        }

        protected override void OnExecute(object obj)
        {
            var selectedItems = GetSelectedProjectItems();
            Project.UndoCheckout(selectedItems);
        }
    }
}
