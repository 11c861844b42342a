/*
 * Horizontal alignment choices numbered 0–5: left, center and right, then aligned, middle and fit.
 */
namespace Mirilix.Interop.acad
{
	public enum AcHorizontalAlignment
	{
		acHorizontalAlignmentLeft = 0,
		acHorizontalAlignmentCenter = 1,
		acHorizontalAlignmentRight = 2,
		acHorizontalAlignmentAligned = 3,
		acHorizontalAlignmentMiddle = 4,
		acHorizontalAlignmentFit = 5,
	}
}
