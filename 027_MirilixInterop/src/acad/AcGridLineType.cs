/*
 * Grid line bits with one power of two per line; 0 marks an invalid line.
 */
namespace Mirilix.Interop.acad
{
	public enum AcGridLineType
	{
		acInvalidGridLine = 0,
		acHorzTop = 1,
		acHorzInside = 2,
		acHorzBottom = 4,
		acVertLeft = 8,
		acVertInside = 16,
		acVertRight = 32,
	}
}
