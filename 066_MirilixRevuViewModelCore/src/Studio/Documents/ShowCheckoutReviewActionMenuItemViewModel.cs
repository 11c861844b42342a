/*
 * Shows the checkout review for the selection context's current folder rather than for any
 * selected item. A target exists only when CurrentFolder is a DirectoryViewModel, and its
 * FolderNode is what the project view model checks and receives.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class ShowCheckoutReviewActionMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public ShowCheckoutReviewActionMenuItemViewModel( IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext )
            : base( pProject, pSelectionContext )
        {
        }

        public override string Text => CoreLoc.Translated.StrShowCheckoutReview + CoreLoc.Regional.StrEllipsis;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrShowCheckoutReview;

        protected override bool OnCanExecute(object obj)
        {
            var directoryViewModel = SelectionContext.CurrentFolder as DirectoryViewModel;
            // A current folder of any other type, or none, gives null and disables the command
            // without asking the project.
            return directoryViewModel != null && Project.CanShowCheckoutReview(directoryViewModel.FolderNode );
        }

        protected override void OnExecute(object obj)
        {
            var directoryViewModel = SelectionContext?.CurrentFolder as DirectoryViewModel;
            if (directoryViewModel == null)
            {
                // Nothing runs when no directory view is current.
                return;
            }

            Project.ShowCheckoutReview(directoryViewModel.FolderNode);
        }
    }
}
