/*
 * Deletes the selected drawing versions after the user confirms. Deletions run one at a time
 * through the drawings service client. If a deletion fails, the user is asked whether to go on
 * with the remaining sheets. The drawings tab is refreshed once at the end if anything was
 * deleted.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Providers;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class DeleteDrawingVersionMenuItemViewModel : ADrawingMenuItemViewModel
	{
		private readonly IProjectModulePermissionsProvider _permissionsProvider;
		/// <summary>
		/// Used only to trigger a refresh after at least one successful deletion.
		/// </summary>
		private DrawingTabViewModel _drawingsTab;

		public DeleteDrawingVersionMenuItemViewModel(DrawingTabViewModel drawingsTab,
			IStudioProjectViewModel pProject,
			IStudioItemSelectionContext pSelectionContext)
			: base(pProject, pSelectionContext)
		{
			_drawingsTab = drawingsTab;
			_permissionsProvider = Project.Project.ProjectModulePermissionsProvider;
		}

		public override string Text => CoreLoc.Translated.StrDelete;

		public override string Icon => "Resources/Misc/delete_close_cancel<theme>.svg";

		public override string ToolTip => CoreLoc.Translated.StrDelete;

		public override bool IsVisibleWhenDisabled => false;

		protected override bool OnCanExecute(object obj)
		{
			// Needs at least one selected drawing item, delete permission and an online project.
			return GetSelectedDrawingItems().Count() > 0 && _permissionsProvider.DrawingPermissions.Delete && Project.Project.Online();
		}

		protected override async void OnExecute(object obj)
		{
			var items = GetSelectedDrawingItems();

			if(items.Count < 1)
				return;

			// Only DrawingItemViewModel instances are deleted. Other drawing item types pass the
			// selection check but are dropped here, so count can be smaller than items.Count.
			var sheets = items.OfType<DrawingItemViewModel>().ToArray();

			var count = sheets.Count();

			// Wording depends on the count. With three sheets, the plural message is formatted
			// with 3. With one sheet, the message names that sheet's drawing number.
			var title = count > 1 ? CoreLoc.Translated.StrDeleteDrawingVersions : CoreLoc.Translated.StrDeleteDrawingVersion;
			var message = count > 1 ?
				string.Format(CoreLoc.Translated.StrAreYouSureYouWantToDeleteItems, count) :
				string.Format(CoreLoc.Translated.StrAreYouSureYouWantToDelete, sheets.First().DrawingNumber);

			var result = await DialogService.ShowAlertAsync(title, message, AlertButtons.YesNo, AlertIcons.Warning);

			if(result != BBDialogResult.Yes)
				return;

			bool needsRefresh = false;

			// The analytics event records the requested count before any deletion runs.
			Project.Project.Logger.Analytics.EventTrack(AnalyticsCategory.Studio, "Delete", count);

			// Deletions are awaited in sequence. On a failure, OK moves on to the next sheet and
			// Cancel stops the loop. The failed sheet itself is not attempted again.
			foreach(var sheet in sheets)
			{
				if(await DeleteDrawingVersion(sheet.VersionInfo.SheetId, sheet.VersionInfo.Id))
				{
					needsRefresh = true;
				}
				else
				{
					message = string.Format(CoreLoc.Translated.StrUnableToDeleteDrawingVersion, sheet.VersionInfo.DrawingNumber);

					var wouldRetry = await DialogService.ShowAlertAsync(CoreLoc.Translated.strError, 
																		message, 
																		AlertButtons.OkCancel, 
																		AlertIcons.Error);
					if(wouldRetry != BBDialogResult.OK)
						break;
				}
			}

			// The refresh also runs when the loop stopped early, as long as at least one deletion
			// succeeded.
			if(needsRefresh)
			{
				_drawingsTab.RefreshCommand.Execute(null);
			}
		}

		/// <summary>
		/// A new client is created for each call. Any exception is logged and turned into false,
		/// which makes OnExecute show its error dialog instead of failing.
		/// </summary>
		public async Task<bool> DeleteDrawingVersion(string sheetId, string versionId)
		{
			try
			{
				var client = Project.Project.ServicesClientFactory.CreateDrawings(null);

				return await client.DeleteDrawingVersion(Project.Project.Info.ShortGuid, sheetId, versionId);
			}
			catch(Exception ex)
			{
				Project.Project.Logger.Error($"Cannot delete drawing version: {ex.Message}");
				Project.Project.Logger.Error(ex.ToString());

				return false;
			}
		}
	}
}
