using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	/// <summary>
	/// "Add" parent menu of the document explorer: new folder and the two uploads into the
	/// current folder, built by the factory each time it opens.
	/// </summary>
	public class DocumentAddActionMenuItemViewModel : DocumentActionMenuItemViewModel
	{
		public DocumentAddActionMenuItemViewModel(IDocumentMenuItemFactory menuFactory, IStudioItemSelectionContext selectionContext)
			: base(menuFactory, selectionContext)
		{
		}

		public override string Text => CoreLoc.Translated.StrAdd;

		public override string ToolTip => CoreLoc.Translated.StrAdd;

		protected override IList<IMenuItemViewModel> CreateMenuItems()
		{
			return new IMenuItemViewModel[]
			{
				_menuFactory.CreateNewFolderAction(),
				_menuFactory.CreateUploadFilesAction(),
				_menuFactory.CreateUploadFolderAction()
			};
		}
	}
}
