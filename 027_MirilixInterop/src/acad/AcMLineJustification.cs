/*
 * Multiline justification: top (0), zero (1) or bottom (2).
 */
namespace Mirilix.Interop.acad
{
	public enum AcMLineJustification
	{
		acTop = 0,
		acZero = 1,
		acBottom = 2,
	}
}
