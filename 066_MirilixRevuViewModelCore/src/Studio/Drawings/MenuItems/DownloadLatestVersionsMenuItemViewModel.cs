/*
 * Checkable download-settings choice that sets the project to download only the latest two
 * versions. Its check state comes from the setting when the item is built. It is always enabled,
 * and choosing it records an analytics event.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class DownloadLatestVersionsMenuItemViewModel : ADrawingMenuItemViewModel
	{
		private readonly IProjectSettings _settings;

		public DownloadLatestVersionsMenuItemViewModel(IStudioProjectViewModel pProject, 
			IStudioItemSelectionContext pSelectionContext) 
			: base(pProject, pSelectionContext)
		{
			_settings = pProject.Project.Settings;

			// Reads the setting once. A fresh instance on each submenu opening keeps the mark in
			// step with the setting.
			IsChecked = _settings.DownloadVersionsOption == DownloadVersionsOptions.LatestTwo;
		}

		public override string Text => CoreLoc.Translated.StrLatestVersions;

		public override string Icon => null;

		public override bool IsVisibleWhenDisabled => true;

		public override bool IsCheckable => true;

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		protected override void OnExecute(object obj)
		{
			// Writes the shared project setting, which the all-versions item reads for its own
			// check state.
			_settings.DownloadVersionsOption = DownloadVersionsOptions.LatestTwo;

			Project.Analytics.EventTrack(AnalyticsCategory.Studio, "DownloadLatestTwo");
		}
	}
}
