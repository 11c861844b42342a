/*
 * Checkable download-settings choice that sets the project to download all versions of drawings.
 * It is always enabled. It records an analytics event when chosen.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class DownloadAllVersionsMenuItemViewModel : ADrawingMenuItemViewModel
	{
		private readonly IProjectSettings _settings;

		public DownloadAllVersionsMenuItemViewModel(IStudioProjectViewModel pProject,
			IStudioItemSelectionContext pSelectionContext)
			: base(pProject, pSelectionContext)
		{
			_settings = pProject.Project.Settings;

			// The check state is read once from settings when the item is built. The settings
			// submenu builds new items each time it opens, so the mark stays current.
			IsChecked = _settings.DownloadVersionsOption == DownloadVersionsOptions.All;
		}

		public override string Text => CoreLoc.Translated.StrAllVersions;

		public override string Icon => null;

		public override bool IsVisibleWhenDisabled => true;

		public override bool IsCheckable => true;

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		protected override void OnExecute(object obj)
		{
			// Only the setting is written. IsChecked is not updated by this class.
			_settings.DownloadVersionsOption = DownloadVersionsOptions.All;

			Project.Analytics.EventTrack(AnalyticsCategory.Studio, "DownloadAll");
		}
	}
}
