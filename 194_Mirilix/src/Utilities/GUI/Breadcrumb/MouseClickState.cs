/*
 * Which part a click hit: nothing, a directory or an arrow, with None as 0.
 */
namespace Mirilix.Utilities.GUI.Breadcrumb
{
	public enum MouseClickState
	{
		None,
		Directory,
		Arrow
	}
}
