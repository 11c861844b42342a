/*
 * Groups the dashboard preferences by creating one instance each of the documents, drawings and
 * navigation preference classes with the object and exposing them through their interfaces.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio {
	public class ProjectDashboardPreferences : IProjectDashboardPreferences {
		private readonly DocumentsExplorerPreferences _docExplorerPrefs = new DocumentsExplorerPreferences();
		private readonly DrawingsExplorerPreferences _drawingsExplorerPrefs = new DrawingsExplorerPreferences();
		private readonly NavigationPreferences _navbarPrefs = new NavigationPreferences();

		public IDocumentsExplorerPreferences DocumentsExplorerPreferences => _docExplorerPrefs;
		public IDrawingsExplorerPreferences DrawingsExplorerPreferences => _drawingsExplorerPrefs;
		public INavigationPreferences NavigationPreferences => _navbarPrefs;

		/// <summary>
		/// A plain in-memory flag, not written to the preference store the way the grouped
		/// preferences are.
		/// </summary>
		public bool IsDrawingsEnabled { get; set; }		
	}
}
