/*
 * Insert units handling: prompt (0) or assign automatically (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcInsertUnitsAction
	{
		acInsertUnitsPrompt = 0,
		acInsertUnitsAutoAssign = 1,
	}
}
