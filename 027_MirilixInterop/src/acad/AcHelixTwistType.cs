/*
 * Helix twist direction: counterclockwise (0) or clockwise (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcHelixTwistType
	{
		acCCW = 0,
		acCW = 1,
	}
}
