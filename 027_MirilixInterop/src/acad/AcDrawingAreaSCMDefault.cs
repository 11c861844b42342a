/*
 * Drawing-area SCM default: repeat the last command (0) or SCM (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawingAreaSCMDefault
	{
		acRepeatLastCommand = 0,
		acSCM = 1,
	}
}
