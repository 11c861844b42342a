/*
 * Opens a modal properties editor for the selected drawing sheets. A single sheet gets the
 * single-sheet dialog and several sheets get the multi-sheet dialog. Both dialogs receive the
 * project's filing cabinet provider and services updater.
 */
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class EditPropertiesMenuItemViewModel : ADrawingMenuItemViewModel
	{
		public EditPropertiesMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext pSelectionContext)
			: base(pProject, pSelectionContext)
		{
		}

		public override string Text => CoreLoc.Translated.StrEditProperties;

		public override string Icon => "Resources/Misc/edit<theme>.svg";

		public override bool IsVisibleWhenDisabled => false;

		protected override bool OnCanExecute(object obj)
		{
			var items = GetSelectedDrawingItems();

			// The null-conditional chain with == true treats a missing permissions provider or
			// missing drawing permissions as no update permission.
			return Project.Project.Online() &&
				items.Any() &&
				Project.Project.ProjectModulePermissionsProvider?.DrawingPermissions?.Update == true;
		}

		protected override void OnExecute(object obj)
		{
			var items = GetSelectedDrawingItems();
			if(items == null)
				return;

			// Only DrawingItemViewModel instances can be edited, so a selection without them ends
			// here.
			var sheets = items.OfType<DrawingItemViewModel>().ToArray();
			if(sheets.Count() == 0)
				return;

			// For example, one sheet opens the single-sheet dialog with that sheet, and three
			// sheets open the multi-sheet dialog with all three.
			if(sheets.Count() == 1)
			{
				var dialog = new DialogEditSingleSheetViewModel(Project.Project.FilingCabinetProvider,
					Project.Project.ServicesUpdater,
					sheets.First());

				dialog.DialogService.ShowModal(dialog);
			}
			else
			{
				var dialog = new DialogEditMultiSheetViewModel(Project.Project.FilingCabinetProvider,
					Project.Project.ServicesUpdater,
					sheets);

				dialog.DialogService.ShowModal(dialog);
			}
		}
	}
}
