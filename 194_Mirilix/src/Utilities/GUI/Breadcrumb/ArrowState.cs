/*
 * Arrow direction, with Invalid pinned at -1, so Right is 0 and Down is 1.
 */
namespace Mirilix.Utilities.GUI.Breadcrumb
{
	public enum ArrowState
	{
		Invalid = -1,
		Right,
		Down,
	}
}
