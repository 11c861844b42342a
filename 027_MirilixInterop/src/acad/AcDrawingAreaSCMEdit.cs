/*
 * Drawing-area SCM edit setting: repeat the last command (0) or SCM (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawingAreaSCMEdit
	{
		acEdRepeatLastCommand = 0,
		acEdSCM = 1,
	}
}
