/*
 * Replaces the one selected item through the project view model. The enable check and the action
 * read the selection separately and apply the same exactly-one-item rule before calling
 * CanReplaceFile or ReplaceFile.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class ReplaceFileMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public ReplaceFileMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrReplaceFile + CoreLoc.Regional.StrEllipsis;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrReplaceCurrentSelection;

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // A selection of zero items, more than one item, or a null list disables the command
            // before the project is asked.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }

            return Project.CanReplaceFile(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Execution re-reads the selection, so this guard stops indexing into an empty or
            // longer list at that moment.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return;
            }

            Project.ReplaceFile(selectedItems[0]);
        }
    }
}
