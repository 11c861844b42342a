/*
 * String constants for batch settings keys, page setup names and layout labels; "<X>" marks where
 * a value goes in the template and registry key strings.
 */
using Mirilix.Core.Utilities.Dependencies;

namespace SelviDex.Batch;

internal class BatchConst
{
	public const string PLACE_HOLDER = "<X>";

	public const string KEY_RECENT_FILES = "RecentFiles";

	public const string KEY_SHOW_ON_STARTUP = "ShowOnStartup";

	public const string KEY_WINSIZE = "WinSize";

	public const string LAYOUT_ALL_TEMPLATE = "All <X>s";

	public const string ENDS_WITH_BY_NAME = "by Name";

	public const string PAGESETUP_DEFAULT = "Default";

	public const string PAGESETUP_CUSTOM = "Custom";

	public const string PAGESETUP_GLOBAL = "Global";

	public const string ACAD_PAGE_SETUP = "Plots";

	/// <summary>
	/// Built once, when the class is first used, with the brand's product year inserted into the
	/// path.
	/// </summary>
	public static string PLUGINS_BATCH_SETTINGS_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Batch\\<X>";

	public static string LAYOUT_ALL = "";

	private BatchConst()
	{
	}
}
