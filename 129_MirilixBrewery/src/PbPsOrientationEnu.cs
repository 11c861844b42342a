/*
 * Orientation choices: Default -1, quarter turns 0–3, and Auto 4.
 */
using Microsoft.Win32;

namespace Mirilix.Brewery
{
	public enum PbPsOrientationEnu
	{
		Default = -1,
		Orientation0 = 0,
		Orientation90 = 1,
		Orientation180 = 2,
		Orientation270 = 3,
		Auto = 4
	}
}
