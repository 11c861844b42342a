// The issues explorer's preferences: IProjectSettings names it and IssuesExplorerPreferences implements it.
// Its callers (ProjectSettings, 066's IssuesTabViewModel) read it only through IExplorerPreferences, so it adds no
// member of its own (unlike its sibling IDocumentsExplorerPreferences).
namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IIssuesExplorerPreferences : IExplorerPreferences
	{
	}
}
