/*
 * Passes its enable state and its action to the project's PresentAvailableSessionsDialogCommand,
 * always with null as the parameter. It does not override a tooltip of its own.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class ShowSessionsMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public ShowSessionsMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
        }

        public override string Text => CoreLoc.Translated.StrShowSessions + CoreLoc.Regional.StrEllipsis;

        public override string Icon => null;

        protected override bool OnCanExecute(object obj)
        {
            // The menu state follows the inner command, so a change in that command's CanExecute
            // is what enables or disables this item.
            return Project.PresentAvailableSessionsDialogCommand.CanExecute(null);
        }

        protected override void OnExecute(object obj)
        {
            Project.PresentAvailableSessionsDialogCommand.Execute(null);
        }
    }
}
