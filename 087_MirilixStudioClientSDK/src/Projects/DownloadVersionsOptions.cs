/*
 * Choices for downloading versions: All is 0 and LatestTwo is 1; IProjectSettings stores one of
 * them.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
	public enum DownloadVersionsOptions
	{
		All,
		LatestTwo
	}
}
