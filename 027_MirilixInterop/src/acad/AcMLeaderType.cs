/*
 * Multileader types; acInVisibleLeader is 0 even though it is listed last, since only the values
 * matter.
 */
namespace Mirilix.Interop.acad
{
	public enum AcMLeaderType
	{
		acStraightLeader = 1,
		acSplineLeader = 2,
		acInVisibleLeader = 0,
	}
}
