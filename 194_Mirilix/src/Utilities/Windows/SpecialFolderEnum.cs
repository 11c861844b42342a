/*
 * Folder kinds numbered 0 to 3, with Normal as the zero default.
 */
namespace Mirilix.Utilities.Windows
{
	public enum SpecialFolderEnum
	{
		Normal = 0,
		MyNetwork = 1,
		EntireNetwork = 2,
		MicrosofWindowsNetwork = 3,
	}
}
