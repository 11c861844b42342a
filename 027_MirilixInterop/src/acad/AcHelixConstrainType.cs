/*
 * Which helix property is constrained: turn height, turns or height.
 */
namespace Mirilix.Interop.acad
{
	public enum AcHelixConstrainType
	{
		acTurnHeight = 0,
		acTurns = 1,
		acHeight = 2,
	}
}
