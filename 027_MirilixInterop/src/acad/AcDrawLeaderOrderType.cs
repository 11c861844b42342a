/*
 * Leader drawing order: head first (0) or tail first (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawLeaderOrderType
	{
		acDrawLeaderHeadFirst = 0,
		acDrawLeaderTailFirst = 1,
	}
}
