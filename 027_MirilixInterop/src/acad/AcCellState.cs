/*
 * Cell state bits: None is 0 and each state is a distinct power of two, so several can be set
 * together.
 */
namespace Mirilix.Interop.acad
{
	public enum AcCellState
	{
		acCellStateNone = 0,
		acCellStateContentLocked = 1,
		acCellStateContentReadOnly = 2,
		acCellStateFormatLocked = 4,
		acCellStateFormatReadOnly = 8,
		acCellStateLinked = 16,
		acCellStateContentModified = 32,
		acCellStateFormatModified = 64,
	}
}
