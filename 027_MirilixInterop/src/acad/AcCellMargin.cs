/*
 * Cell margin bits with one power of two each, combinable with bitwise OR.
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellMargin
	{
		acCellMarginTop = 1,
		acCellMarginLeft = 2,
		acCellMarginBottom = 4,
		acCellMarginRight = 8,
		acCellMarginHorzSpacing = 16,
		acCellMarginVertSpacing = 32,
	}
}
