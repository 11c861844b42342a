/*
 * Bit flags for the web tab UI; All is 63, combining the six button flags 1 through 32.
 */
using System;


namespace Mirilix.Revu.Model.Core.Enums
{
	[Flags]
	public enum WebTabControlFlagsEnum
	{
		None = 0,
		FavoritesButton = 1,
		HomeButton = 2,
		NavButtons = 4,
		AddressBar = 8,
		FindOnPageButton = 16,
		RefreshButton = 32,
		All = 63,
		Locked = 64,
		Undockable = 128,
		NoDefaults = 256,
		Default = 512
	}
}
