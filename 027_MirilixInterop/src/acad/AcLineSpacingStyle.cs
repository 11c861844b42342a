/*
 * Line spacing style is at least (1) or exactly (2), so zero names no member.
 */
namespace Mirilix.Interop.acad
{
	public enum AcLineSpacingStyle
	{
		acLineSpacingStyleAtLeast = 1,
		acLineSpacingStyleExactly = 2,
	}
}
