/*
 * Vertical justification of tolerance text: bottom, middle or top, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimToleranceJustify
	{
		acTolBottom = 0,
		acTolMiddle = 1,
		acTolTop = 2,
	}
}
