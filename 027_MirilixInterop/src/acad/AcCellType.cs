/*
 * Cell kind: unknown (0), text (1) or block (2).
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellType
	{
		acUnknownCell = 0,
		acTextCell = 1,
		acBlockCell = 2,
	}
}
