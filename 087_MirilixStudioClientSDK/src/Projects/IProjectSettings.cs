/*
 * Per-project settings with Load and Save. They hold the version download choice, the last update
 * and cache cleanup times as long tick counts, the cleanup and delete grace intervals as int
 * minutes, the starting tab, and the module toggles.
 */
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IProjectSettings
	{
		DownloadVersionsOptions DownloadVersionsOption { get; set; }
		long LastUpdateTimeUtcTicks { get; set; }
		long LastDrawingCacheCleanupTimeUtcTicks { get; set; }
		int CacheCleanupIntervalMinutes { get; set; }
		int FileDeleteGracePeriodMinutes { get; set; }
		TabItemKeys StartingTabKey { get; set; }
		/// <summary>
		/// The four preference objects are get-only, so changes go through their own members
		/// instead of replacing them.
		/// </summary>
		IDocumentsExplorerPreferences DocumentsExplorerPreferences { get; }
		IDrawingsExplorerPreferences DrawingsExplorerPreferences { get; }
		IIssuesExplorerPreferences IssuesExplorerPreferences { get; }
		INavigationPreferences NavigationPreferences { get; }
		bool IsDrawingsEnabled { get; set; }
		bool IsIssuesEnabled { get; set; }
		bool IsMarkupsEnabled { get; set; }

		void Load();

		void Save();
	}
}
