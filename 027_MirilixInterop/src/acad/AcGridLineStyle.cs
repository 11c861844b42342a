/*
 * Grid line styles are single (1) or double (2), so zero names no member.
 */
namespace Mirilix.Interop.acad
{
	public enum AcGridLineStyle
	{
		acGridLineStyleSingle = 1,
		acGridLineStyleDouble = 2,
	}
}
