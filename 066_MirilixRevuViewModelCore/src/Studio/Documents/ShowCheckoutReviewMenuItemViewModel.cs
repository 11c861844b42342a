/*
 * Shows the checkout review for the folder resolved by GetContextFolder(true). The action variant
 * instead uses the selection context's current folder directly. The project view model decides
 * availability and opens the review.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class ShowCheckoutReviewMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public ShowCheckoutReviewMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrShowCheckoutReview + CoreLoc.Regional.StrEllipsis;

        public override string Icon => null;

        public override string ToolTip => CoreLoc.Translated.StrShowCheckoutReview;

        protected override bool OnCanExecute(object obj)
        {
            var folderNode = GetContextFolder(true);
            // A null context folder disables the item; otherwise CanShowCheckoutReview decides.
            return folderNode != null &&
                   Project.CanShowCheckoutReview(folderNode);
        }

        protected override void OnExecute(object obj)
        {
            // The folder is resolved again at execution, so if it no longer resolves the call does
            // nothing.
            var folderNode = GetContextFolder(true);
            if (folderNode != null)
            {
                Project.ShowCheckoutReview(folderNode);
            }
        }
    }
}
