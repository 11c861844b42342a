/*
 * Cell content layouts valued 1, 2 and 4, so a zero value names no member.
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellContentLayout
	{
		acCellContentLayoutFlow = 1,
		acCellContentLayoutStackedHorizontal = 2,
		acCellContentLayoutStackedVertical = 4,
	}
}
