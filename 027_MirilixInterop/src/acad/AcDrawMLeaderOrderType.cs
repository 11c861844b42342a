/*
 * Multileader drawing order: content first (0) or leader first (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawMLeaderOrderType
	{
		acDrawContentFirst = 0,
		acDrawLeaderFirst = 1,
	}
}
