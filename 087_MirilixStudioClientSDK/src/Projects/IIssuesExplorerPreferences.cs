// written for the build: stands nowhere; IProjectSettings names it and IssuesExplorerPreferences implements it. Its callers
// (ProjectSettings, 066's IssuesTabViewModel) read it only through IExplorerPreferences; its sibling IDocumentsExplorerPreferences
// is the same kind of interface with members of its own, this one adds none
namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IIssuesExplorerPreferences : IExplorerPreferences
	{
	}
}
