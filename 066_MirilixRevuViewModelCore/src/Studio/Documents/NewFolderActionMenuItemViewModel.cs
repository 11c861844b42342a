/*
 * Menu entry that asks the project to add a folder under the currently selected folder. Its label
 * ends with an ellipsis, while its tooltip omits it. It is enabled only when the selection's
 * current folder is a DirectoryViewModel and the project allows a new folder there. A null
 * selection context or any other folder type disables it.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	/// <summary>
	/// Create a new folder in the Studio Project explorer
	/// </summary>
	public class NewFolderActionMenuItemViewModel : ADocumentMenuItemViewModel
	{
		public NewFolderActionMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext) 
			: base(pProject, pSelectionContext)
		{
			AddProjectIsOnlineChangedHandler();
			AddProjectRefreshExecutedHandler();
		}

		public override string Text => CoreLoc.Translated.StrNewFolder + CoreLoc.Regional.StrEllipsis;
		public override string Icon => CoreLoc.Const.StrAddFolderImage;

		public override string ToolTip => CoreLoc.Translated.StrNewFolder;
		public override bool IsVisibleWhenDisabled => true;

		protected override bool OnCanExecute(object obj)
		{
			if (SelectionContext?.CurrentFolder is DirectoryViewModel folderVm)
			{
				return Project.CanAddNewFolder(folderVm.FolderNode);
			}

			return false;
		}

		protected override void OnExecute(object obj)
		{
			// The folder is checked again here rather than relying on CanExecute. Without a
			// DirectoryViewModel the call returns without adding anything.
			if (!(SelectionContext?.CurrentFolder is DirectoryViewModel folderVm))
			{
				return;
			}

			Project.AddNewFolder(folderVm.FolderNode);
		}
	}
}
