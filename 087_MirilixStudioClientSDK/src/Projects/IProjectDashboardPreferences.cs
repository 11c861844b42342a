namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// The project dashboard's view preferences: its documents and drawings explorers, its
	/// navigation bar, and whether the drawings view is on.
	/// </summary>
	public interface IProjectDashboardPreferences
	{
		IDocumentsExplorerPreferences DocumentsExplorerPreferences { get; }
		IDrawingsExplorerPreferences DrawingsExplorerPreferences { get; }
		INavigationPreferences NavigationPreferences { get; }
		bool IsDrawingsEnabled { get; set; }
	}
}
