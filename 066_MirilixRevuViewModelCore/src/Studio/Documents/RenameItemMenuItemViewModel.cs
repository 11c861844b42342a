/*
 * Starts renaming a single selected item. The enable check and the action both require exactly one
 * item, then leave the decision and the work to the project view model.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class RenameItemMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public RenameItemMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.strRename + CoreLoc.Regional.StrEllipsis;

        public override string Icon => null;

        public override string ToolTip => null;

        public override string InputGesture => "F2";

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Null, empty or multi-item selections disable the command, so CanRenameItem only ever
            // sees selectedItems[0] of a one-element list.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }

            return Project.CanRenameItem(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Checked again before indexing, so execution with a changed or empty selection
            // returns instead of reading a missing element.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return;
            }

            Project.RenameItem(selectedItems[0]);
        }
    }
}
