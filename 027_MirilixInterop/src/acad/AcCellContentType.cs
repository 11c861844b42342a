/*
 * Cell content kinds: Unknown is 0 and the others are powers of two.
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellContentType
	{
		acCellContentTypeUnknown = 0,
		acCellContentTypeValue = 1,
		acCellContentTypeField = 2,
		acCellContentTypeBlock = 4,
	}
}
