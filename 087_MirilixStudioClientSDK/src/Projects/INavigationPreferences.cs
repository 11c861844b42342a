/*
 * Three boolean navigation flags: show files, spanned and expanded.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface INavigationPreferences
	{
		bool IsShowFilesEnabled { get; set; }
		bool IsSpanned { get; set; }
		bool IsExpanded { get; set; }
	}
}
