/*
 * Shows properties for one selected file or folder. The enable check and the action apply the same
 * single-item rule and then defer to the project view model.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class PropertiesMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public PropertiesMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrPropertiesEllipsis;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrShowPropertiesOfSelectedFileOrFolder;

        protected override bool OnCanExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // A null selection, an empty one, or two or more items all disable the command. For
            // example, three selected items give Count 3, which is not 1.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }

            return Project.CanShowProperties(selectedItems[0]);
        }

        protected override void OnExecute(object obj)
        {
            // only enable for single item selection, dialog Ok button follows the same pattern
            var selectedItems = GetSelectedProjectItems();
            // Repeating the check here keeps selectedItems[0] from being read on an empty
            // selection, whatever state the command was invoked in.
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return;
            }

            Project.ShowProperties(selectedItems[0]);
        }
    }
}
