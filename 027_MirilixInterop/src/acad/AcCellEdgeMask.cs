/*
 * Cell edge bits with one power of two per side, combinable with bitwise OR.
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellEdgeMask
	{
		acTopMask = 1,
		acRightMask = 2,
		acBottomMask = 4,
		acLeftMask = 8,
	}
}
