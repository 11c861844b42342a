/*
 * Drawing-area SCM command choices, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawingAreaSCMCommand
	{
		acEnter = 0,
		acEnableSCMOptions = 1,
		acEnableSCM = 2,
	}
}
