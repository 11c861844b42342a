/*
 * Defines a document menu item whose enable check returns false in every case and whose execute
 * method does nothing. It keeps no state and makes no call to the project.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class MoveMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public MoveMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext) : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrDownloadCopy;

        public override string Icon => null;

        public override string ToolTip => null;

        protected override bool OnCanExecute(object obj)
        {
            // No selection or project state is consulted, so the item is disabled whatever is
            // selected.
            return false;
        }

        protected override void OnExecute(object obj)
        {
        }
    }
}
