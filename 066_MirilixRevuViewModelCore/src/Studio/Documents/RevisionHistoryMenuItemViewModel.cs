/*
 * Shows the revision history of one selected item. The single-item rule is applied in both the
 * enable check and the action, and the project view model decides whether the history can be shown
 * and shows it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class RevisionHistoryMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public RevisionHistoryMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrRevisionHistory;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrShowRevisionHistoryOfSelectedFile;

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Null, empty and multi-item selections return false here, so CanShowRevisionHistory
            // is asked only about a lone item.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }

            return Project.CanShowRevisionHistory(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Rechecked because the selection is fetched anew. Returning early leaves nothing
            // shown when the count is not 1.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return;
            }

            Project.ShowRevisionHistory(selectedItems[0]);
        }
    }
}
