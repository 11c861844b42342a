/*
 * Reverts changes for a single selected item. The project view model decides whether reverting is
 * possible and performs it; this class only enforces that exactly one item is selected.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class RevertChangesMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public RevertChangesMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrRevertChanges;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrRevertChangesForCurrentSelection;

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // For example, two selected items give Count 2, so the command is disabled without
            // calling CanRevertChanges.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }

            return Project.CanRevertChanges(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // The same guard at execution means RevertChanges receives exactly one item, never a
            // list, and nothing runs for other selections.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return;
            }

            Project.RevertChanges(selectedItems[0]);
        }
    }
}
