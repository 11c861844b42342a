/*
 * Cursor location with fixed values, Client at 0 and Server at 1.
 */
namespace Mirilix.XFA.DOMSourceSet
{
	public enum CursorLocation
	{
		Client = 0,
		Server = 1
	}
}
