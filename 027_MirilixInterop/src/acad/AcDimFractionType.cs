/*
 * Fraction stacking styles: horizontal (0), diagonal (1) or not stacked (2).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimFractionType
	{
		acHorizontal = 0,
		acDiagonal = 1,
		acNotStacked = 2,
	}
}
