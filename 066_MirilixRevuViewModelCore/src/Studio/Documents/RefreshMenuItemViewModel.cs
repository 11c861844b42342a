/*
 * Passes both its enable state and its action to the project's RefreshProjectCommand. It adds only
 * a label, an icon and the F5 gesture text.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class RefreshMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public RefreshMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrFeatureRefresh;

        public override string Icon => CoreLoc.Const.StrRefreshImage;

        public override string InputGesture => "F5";

        protected override bool OnCanExecute(object obj)
        {
            // Null is passed as the parameter, so the menu item's own argument never reaches the
            // inner command.
            return Project.RefreshProjectCommand.CanExecute(null);
        }

        protected override void OnExecute(object obj)
        {
            Project.RefreshProjectCommand.Execute(null);
        }
    }
}
