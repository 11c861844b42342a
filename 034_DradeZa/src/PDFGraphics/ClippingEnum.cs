/*
 * Internal clip modes: None (0), NonZeroWinding (1) and OddEven (2).
 */
namespace DradeZa.PDFGraphics
{
	internal enum ClippingEnum : int
	{
		None,
		NonZeroWinding,
		OddEven
	}
}
