/*
 * Drawing directions are valued 1–5, and acByStyle (5) defers to the style.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawingDirection
	{
		acLeftToRight = 1,
		acRightToLeft = 2,
		acTopToBottom = 3,
		acBottomToTop = 4,
		acByStyle = 5,
	}
}
