using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	/// <summary>
	/// "Actions" parent menu of the document explorer: the actions on the selected items, built by
	/// the factory each time it opens. A null entry marks a separator.
	/// </summary>
	public class DocumentMoreActionMenuItemViewModel : DocumentActionMenuItemViewModel
	{
		public DocumentMoreActionMenuItemViewModel(IDocumentMenuItemFactory menuFactory, IStudioItemSelectionContext selectionContext)
			: base(menuFactory, selectionContext)
		{
		}

		public override string Text => CoreLoc.Translated.StrActions;

		public override string ToolTip => CoreLoc.Translated.StrMore;

		protected override IList<IMenuItemViewModel> CreateMenuItems()
		{
			return new IMenuItemViewModel[]
			{
				_menuFactory.CreateOpenFile(),
				_menuFactory.CreateCheckOut(),
				_menuFactory.CreateCheckIn(),
				_menuFactory.CreateDownload(),
				_menuFactory.CreateOpenProjectCopy(),
				_menuFactory.CreateUpdateServerCopy(),
				_menuFactory.CreateUndoCheckout(),
				_menuFactory.CreateRevokeCheckout(),
				_menuFactory.CreateReplaceFile(),
				_menuFactory.CreateRevertChanges(),
				null,
				_menuFactory.CreateRename(),
				_menuFactory.CreateMove(),
				_menuFactory.CreateCut(),
				_menuFactory.CreateCopy(),
				_menuFactory.CreatePaste(),
				_menuFactory.CreateDiscardChanges(),
				_menuFactory.CreateDelete(),
				null,
				_menuFactory.CreateAddToNewSession(),
				_menuFactory.CreateShare(),
				_menuFactory.CreateRevisionHistory(),
				_menuFactory.CreateShowCheckoutReview(),
				_menuFactory.CreateProperties()
			};
		}
	}
}
