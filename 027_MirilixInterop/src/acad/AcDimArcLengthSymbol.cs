/*
 * Placement of the arc-length symbol: in front (0), above (1) or none (2).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimArcLengthSymbol
	{
		acSymInFront = 0,
		acSymAbove = 1,
		acSymNone = 2,
	}
}
