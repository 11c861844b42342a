/*
 * Exports the selected drawings to a single PDF chosen by the user. It sorts the selected sheets
 * by drawing number and hands their version ids to the project's drawing exporter. The save dialog
 * is passed in as a callback. It then acts on the three response types: it opens the result, tells
 * the user an email will follow, or reports a failure.
 */
using System.Linq;
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Providers;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class DownloadCopyMenuItemViewModel : ADrawingMenuItemViewModel
	{
		/// <summary>
		/// Static, so it is built once per type with the localized strings of that moment and
		/// shared by all instances.
		/// </summary>
		private static readonly FileDialogFilter[] _fileFilters =
		{
			new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, CoreLoc.Regional.StrPDFSuffix)
		};

		private readonly IDrawingExporter _exporter;

		public DownloadCopyMenuItemViewModel(IStudioProjectViewModel pProject,
			IStudioItemSelectionContext pSelectionContext)
			: base(pProject, pSelectionContext)
		{
			_exporter = pProject.Project.DrawingsExporter;
		}

		public override string Text => CoreLoc.Translated.StrDownload;

		public override string Icon => "Resources/Studio/download<theme>.svg";

		public override bool IsVisibleWhenDisabled => true;

		protected override bool OnCanExecute(object obj)
		{
			var items = GetSelectedDrawingItems();

			// Requires online, export permission and at least one selected drawing item.
			return Project.Project.Online() &&
				Project.Project.ProjectModulePermissionsProvider.DrawingPermissions.Export &&
				items.Any();
		}

		private string GetSaveDestination()
		{
			var saveFileResult = DialogService.ShowSaveFile(CoreLoc.Translated.StrExportToPDF, null, _fileFilters);
			if(saveFileResult.Result != BBDialogResult.OK)
			{
				return null;
			}

			return saveFileResult.Path;
		}

		protected override async void OnExecute(object obj)
		{
			var items = GetSelectedDrawingItems();
			if(items == null)
				return;

			// Sheets are ordered by drawing number, so the exported file follows that order. Only
			// version ids are sent.
			var drawings = items.OfType<DrawingItemViewModel>()
				.OrderBy((x) => x.DrawingNumber)
				.Select(x => x.VersionInfo.Id)
				.ToArray();

			// The dialog method is passed as a delegate, so the exporter decides whether and when
			// to prompt. A cancelled dialog yields a null path.
			var result = await _exporter.ExportPDF(drawings, GetSaveDestination);

			// Response types other than these three fall through with no feedback.
			switch(result.Type)
			{
				case DrawingExportResponseType.Success:
					// Failures to open the exported file are only logged; no dialog is shown to
					// the user.
					try
					{
						Project.OpenDrawingExportResult(result);
					}
					catch(System.Exception ex)
					{
						Project.Project.Logger.Error.Invoke($"Error while opening export result {result.Destination}");
						Project.Project.Logger.Error.Invoke(ex.ToString());
					}

					break;

				case DrawingExportResponseType.EmailRequired:
					DialogService.ShowAlert(CoreLoc.Translated.StrThisMayTakeAFew, CoreLoc.Translated.StrExportDrawingEmail, AlertButtons.Ok, AlertIcons.Information);
					break;

				case DrawingExportResponseType.Failed:
					DialogService.ShowAlert(CoreLoc.Translated.StrExportToPDF2, "There was an unexpected error while exporting drawings.", AlertButtons.Ok, AlertIcons.Error);
					break;
			}
		}
	}
}
