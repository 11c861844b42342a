/*
 * Cell option: none (0) or inherit the cell format (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellOption
	{
		kCellOptionNone = 0,
		kInheritCellFormat = 1,
	}
}
