/*
 * Updates the server copy from one selected item. The enable check and the action each fetch the
 * selection, require exactly one item, and then defer to the project view model's
 * CanUpdateServerCopy and UpdateServerCopy.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class UpdateServerCopyMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public UpdateServerCopyMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrUpdateServerCopy;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrUpdateServerWithCurrentCopy;

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // A null, empty or multi-item selection disables the command. With one item, for
            // example a single file, the project decides.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }

            return Project.CanUpdateServerCopy(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Rechecked before indexing selectedItems[0], so execution with anything but one item
            // does nothing.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return;
            }

            Project.UpdateServerCopy(selectedItems[0]);
        }
    }
}
