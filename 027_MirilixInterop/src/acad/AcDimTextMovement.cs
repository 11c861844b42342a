/*
 * Dimension text movement rules, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimTextMovement
	{
		acDimLineWithText = 0,
		acMoveTextAddLeader = 1,
		acMoveTextNoLeader = 2,
	}
}
