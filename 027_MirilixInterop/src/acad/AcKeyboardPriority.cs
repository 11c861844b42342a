/*
 * Keyboard input priority choices, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcKeyboardPriority
	{
		acKeyboardRunningObjSnap = 0,
		acKeyboardEntry = 1,
		acKeyboardEntryExceptScripts = 2,
	}
}
