/*
 * Menu entry that checks out the selected document items, through the same project view model that
 * handles check-in.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class CheckOutMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public CheckOutMenuItemViewModel(IStudioProjectViewModel pProject,
            IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrCheckout;
        public override string Icon => CoreLoc.Const.StrDmsCheckOutImage;

        /// <summary>
        /// Unlike the check-in entry, the tooltip uses a separate translated string from the label.
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrCheckOutSelectedFiles;

        protected override bool OnCanExecute(object obj)
        {
            // CanCheckout and Checkout each fetch the selection themselves rather than sharing one
            // snapshot.
            return Project.CanCheckout(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            Project.Checkout(GetSelectedProjectItems());
        }
    }
}
