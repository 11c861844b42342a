/*
 * Menu group kind: base (0) or partial (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcMenuGroupType
	{
		acBaseMenuGroup = 0,
		acPartialMenuGroup = 1,
	}
}
