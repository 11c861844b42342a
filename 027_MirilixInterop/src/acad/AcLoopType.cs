/*
 * Hatch loop type bits: Default is 0 and the others are powers of two.
 */
namespace Mirilix.Interop.acad
{
	public enum AcLoopType
	{
		acHatchLoopTypeDefault = 0,
		acHatchLoopTypeExternal = 1,
		acHatchLoopTypePolyline = 2,
		acHatchLoopTypeDerived = 4,
		acHatchLoopTypeTextbox = 8,
	}
}
