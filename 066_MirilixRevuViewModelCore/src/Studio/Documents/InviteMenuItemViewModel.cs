/*
 * Menu entry that forwards both availability and execution to the project's
 * InviteAttendeesCommand, always with a null parameter, so it is enabled exactly when that command
 * is. The menu's own parameter is ignored.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	public class InviteMenuItemViewModel : ADocumentMenuItemViewModel
	{
		public InviteMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
			: base(pProject, pSelectionContext)
		{
			AddProjectIsOnlineChangedHandler();
		}

		public override string Text => CoreLoc.Translated.StrInvite;

		public override string Icon => CoreLoc.Const.StrStudioUserInviteImage;

		protected override bool OnCanExecute(object obj)
		{
			return Project.InviteAttendeesCommand.CanExecute(null);
		}

		protected override void OnExecute(object obj)
		{
			Project.InviteAttendeesCommand.Execute(null);
		}
	}
}
