/*
 * Cursor kinds with fixed values 0 to 4, Unspecified last at 4.
 */
namespace Mirilix.XFA.DOMSourceSet
{
	public enum CursorType
	{
		ForwardOnly = 0,
		Dynamic = 1,
		Keyset = 2,
		Static = 3,
		Unspecified = 4,
	}
}
