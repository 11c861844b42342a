/*
 * Vertical placements of dimension text, numbered 0–4.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimVerticalJustification
	{
		acVertCentered = 0,
		acAbove = 1,
		acOutside = 2,
		acJIS = 3,
		acUnder = 4,
	}
}
